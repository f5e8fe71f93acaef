/*
 * Switches between main menu panels by hiding this panel and showing the options or credits panel;
 * the shared Background is shown whenever this panel is enabled and hidden by START.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu_Start : MonoBehaviour {

	public MainMenu_Options options;
	public MainMenu_Credits credits;
	public GameObject Background;

	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt ("intro", 1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable(){
		Background.SetActive (true);
	}

	public void START () {
		Background.SetActive(false);
		gameObject.SetActive (false);
	}

	public void OPTIONS() {
		options.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}

	public void CREDITS() {
		credits.gameObject.SetActive (true);
		gameObject.SetActive (false);
	}

	public void GoToLevelSelect () {
		// The scene load is queued first so that the loading screen runs it once activated.
		GUILoadingScreen.instance.DoAddItemToLoad (()=> {
			SceneManager.LoadScene("2a_LEVELSELECT");	
		});
		GUILoadingScreen.instance.DoActivate (null);
	}
}
