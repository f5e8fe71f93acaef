/*
 * Enables this button only once level index 9 has been won (the "clearlevel10" flag) and opens the
 * gloves tutorial the first time, recording that in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelect_Inventory : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("clearlevel10") == 1)
        {
            GetComponent<Button>().interactable = true;

            if (PlayerPrefs.GetInt("tutorialinventory") == 0)
            {
                TutorialManager.instance.DoActivate("gloves");
                PlayerPrefs.SetInt("tutorialinventory", 1);
            }
        }
        else
        {
            GetComponent<Button>().interactable = false;
        }
    }

    void Update()
    {

    }
}
