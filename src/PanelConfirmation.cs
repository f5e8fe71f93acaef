using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Yes/no panel. Sits on an always-active object so Awake sets the instance; the panel itself is
/// shown and hidden.
/// </summary>
public class PanelConfirmation : MonoBehaviour
{
    public static PanelConfirmation instance;

    public GameObject panel;
    public Text title;
    public Text subtitle;

    UnityAction yesAction;
    UnityAction noAction;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Either action may be null, in which case its button only hides the panel.
    /// </summary>
    public void DoActivate(string titleText, string subtitleText, UnityAction onYes, UnityAction onNo)
    {
        title.text = titleText;
        subtitle.text = subtitleText;
        yesAction = onYes;
        noAction = onNo;
        panel.SetActive(true);
    }

    /// <summary>
    /// YES button.
    /// </summary>
    public void DoYes()
    {
        panel.SetActive(false);
        if (yesAction != null)
        {
            yesAction();
        }
    }

    /// <summary>
    /// NO button.
    /// </summary>
    public void DoNo()
    {
        panel.SetActive(false);
        if (noAction != null)
        {
            noAction();
        }
    }
}
