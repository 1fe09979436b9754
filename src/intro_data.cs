/*
 * Holds a title, display lines and the texts of two buttons, all set once by the constructor; the
 * lines array is stored as passed, not copied.
 */
using System;
using UnityEngine;

[Serializable]
public class intro_data
{
    public string title;

    public string[] lines;

    public string button1;

    public string button2;

    public intro_data(string a_title, string[] the_lines, string button1_text, string button2_text)
    {
        this.title = a_title;
        this.lines = the_lines;
        this.button1 = button1_text;
        this.button2 = button2_text;
    }
}
