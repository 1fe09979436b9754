/*
 * Enumerates serializable simulation pause states, from none and pregame through running, paused
 * and postgame.
 */
using System;
using UnityEngine;
[System.Serializable]
public enum SimPauseState
{
    None,
    Pregame,
    Warmup,
    Running,
    Paused,
    Postgame
}
