/*
 * Holds one target's angle and distance as a plain serializable value.
 */
using System;
using UnityEngine;

[Serializable]
public struct TargetInfo
{
    public float angle;

    public float distance;
}
