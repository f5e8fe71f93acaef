using UnityEngine;
using UnityEngine.UI;

public class TextShowCurrentCrazeScore : MonoBehaviour {

	Text text;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshed every frame, so the label follows score changes live.
		text.text = LevelManager.instance.crazeScore.ToString ();
	}
}
