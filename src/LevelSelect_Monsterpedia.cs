/*
 * Enables this button once level index 3 has been won (the "clearlevel4" flag) or when doUnlock is
 * ticked, showing the monsterpedia tutorial the first time.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect_Monsterpedia : MonoBehaviour
{
    public bool doUnlock;

    void Start()
    {
        if (PlayerPrefs.GetInt("clearlevel4") == 1 || doUnlock)
        {
            GetComponent<Button>().interactable = true;

            if (PlayerPrefs.GetInt("tutorialmonsterpedia") == 0)
            {
                TutorialManager.instance.DoActivate("monsterpedia");
                PlayerPrefs.SetInt("tutorialmonsterpedia", 1);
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
