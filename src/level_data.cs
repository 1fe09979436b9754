/*
 * Holds one level's name, icon name, description, commentary and scene name, taken unchanged from
 * the constructor arguments; GameManager builds its level list from these.
 */
using System;
using UnityEngine;

[Serializable]
public class level_data
{
    public string name;

    public string icon;

    public string description;

    public string comments;

    public string scene;

    public level_data(string a_name, string a_icon, string a_description, string a_comments, string a_scene)
    {
        this.name = a_name;
        this.icon = a_icon;
        this.description = a_description;
        this.comments = a_comments;
        this.scene = a_scene;
    }
}
