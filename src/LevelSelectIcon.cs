/*
 * Shows one level button as locked or unlocked on every enable, depending on whether the stars key
 * for its global level index exists in PlayerPrefs. LevelManager creates that key for the next
 * level after a win, and an unlocked icon also shows the stored star count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectIcon : MonoBehaviour
{
    [HideInInspector]
    public int levelNumber;

    public Button levelButton;
    public GameObject lockedIcon;
    public Text numberIcon;
    public LevelSelectStars starsImage;

    [HideInInspector]
    public int realLevelIndex;

    void Awake()
    {
        levelNumber = (transform.GetSiblingIndex());
        if (numberIcon)
        {
            numberIcon.text = (levelNumber + 1).ToString();
        }

        // Needs a parent LevelSelect; its sibling index is the world number, read here since its
        // Awake may not have run yet.
        realLevelIndex = GetComponentInParent<LevelSelect>().transform.GetSiblingIndex() * 10 + levelNumber;
    }

    void OnEnable()
    {
        // A key holding 0 still unlocks; only a missing key locks. Awake runs before OnEnable on
        // the same object, so realLevelIndex is already set here.
        var scoreKeyName = "level" + realLevelIndex + "stars";
        if (PlayerPrefs.HasKey(scoreKeyName))
        {
            DoUnlock();
        }
        else
        {
            DoLock();
        }
    }

    void Update()
    {
    }

    public void DoLock()
    {
        levelButton.interactable = false;
        lockedIcon.SetActive(true);
        if (numberIcon)
        {
            numberIcon.gameObject.SetActive(false);
        }
        starsImage.gameObject.SetActive(false);
    }

    public void DoUnlock()
    {
        var scoreKeyName = "level" + realLevelIndex + "stars";
        var stars = PlayerPrefs.GetInt(scoreKeyName);

        levelButton.interactable = true;
        lockedIcon.SetActive(false);
        if (numberIcon)
        {
            numberIcon.gameObject.SetActive(true);
        }
        starsImage.gameObject.SetActive(true);
        starsImage.DoShowStars(stars);
    }
}
