/*
 * Pairs a name with an array of display lines, stored without copying.
 */
using System;
using UnityEngine;

[Serializable]
public class text_data
{
    public string name;

    public string[] lines;

    public text_data(string a_name, string[] the_lines)
    {
        this.name = a_name;
        this.lines = the_lines;
    }
}
