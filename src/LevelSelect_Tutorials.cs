/*
 * Enables this button once level index 1 has been won (the "clearlevel2" flag set by LevelManager)
 * and shows the tutorials tutorial the first time.
 */
using UnityEngine;

public class LevelSelect_Tutorials : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("clearlevel2") == 1)
        {
            GetComponent<UnityEngine.UI.Button>().interactable = true;

            if (PlayerPrefs.GetInt("tutorialtutorials")==0)
            {
                TutorialManager.instance.DoActivate("tutorials");
                PlayerPrefs.SetInt("tutorialtutorials", 1);
            }
        }
        else
        {
            GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
    }

    void Update()
    {

    }
}
