/*
 * Describes one serializable tutorial entry: its name, icon, category and the scene object it
 * uses.
 */
using UnityEngine;

[System.Serializable]
public class Tutorial
{
    public string tutorialName;
    public Sprite tutorialIcon;
    public Type tutorialType;
    public GameObject tutorialObject;

    public enum Type
    {
        Misc,
        Good,
        Bad
    }
}
