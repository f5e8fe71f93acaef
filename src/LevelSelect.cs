/*
 * Starts a level from the level select. The world number is this object's sibling index, and
 * picking an icon stores the global level index in LevelManager's static fields, then asks for
 * confirmation before loading the game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour
{

    public int worldNumber;
    public List<string> levelNames = new List<string>();


    void Awake()
    {
        worldNumber = (transform.GetSiblingIndex());
    }

    void Update()
    {

    }

    public void DoSelectLevel(LevelSelectIcon targetLevel)
    {
		// Each world holds ten levels; for example, world 1 with icon 2 gives index 12, shown as
		// "Level 2-3", and a missing name shows empty.
		LevelManager.current_level = (worldNumber * 10) + targetLevel.levelNumber;
		LevelManager.currentWorldIndex = worldNumber;

        var levelName = string.Empty;
        if (targetLevel.levelNumber < levelNames.Count)
        {
            levelName = levelNames[targetLevel.levelNumber];
        }

        PanelConfirmation.instance.DoActivate("Level " + (worldNumber+1) + "-" + (targetLevel.levelNumber+1), levelName, delegate () {
            GUILoadingScreen.instance.DoAddItemToLoad(delegate () {
                SceneManager.LoadScene("5a_GAME");
            });
            GUILoadingScreen.instance.DoActivate();
        }, null);
    }
}
