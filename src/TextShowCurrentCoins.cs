using UnityEngine;
using UnityEngine.UI;

public class TextShowCurrentCoins : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Text text = GetComponent<Text> ();
		// Read once at Start, so later coin changes are not shown.
		text.text = LevelManager.instance.current_gold.ToString ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
