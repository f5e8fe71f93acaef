/*
 * Shows heat from 0 to 100 as a bar width that eases toward its target. While heat is positive, it
 * drops by 30 every half second, and reaching 100 triggers the level sabotage. On a RUNNING frame
 * it also shows the heat tutorial once, tracked in PlayerPrefs.
 */
using UnityEngine;

public class HeatMeter : MonoBehaviour
{
	public RectTransform bar;
	float originalWidth;
	float startWidth;
	float targetWidth;
	[HideInInspector] public float heatPercent;
	float barLerp;
	float coolLerp;
	bool isLerping;
	
	void Start () 
	{
		// The width set in the editor counts as 100%; the bar starts empty.
		originalWidth = bar.sizeDelta.x;
		bar.sizeDelta = new Vector2(0, bar.sizeDelta.y);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isLerping == true)
		{
			barLerp += Time.deltaTime / 2;
			barLerp = Mathf.Min(barLerp, 1);
			
			// Lerping from the current width with a rising factor eases the bar in, and it lands
			// exactly on target after 2 seconds.
			bar.sizeDelta = new Vector2(Mathf.Lerp(bar.sizeDelta.x, targetWidth, barLerp), bar.sizeDelta.y);
			
			if(barLerp >= 1)
			{
				isLerping = false;
			}
		}
		
		if(heatPercent > 0)
		{
			coolLerp += Time.deltaTime;
			if(coolLerp >= .5)
			{
				coolLerp = 0;
				// For example 70 becomes 40, then 10, then 0 after clamping; any change resets
				// coolLerp and so delays the next drop.
				DoAddBarPercent(-30);
			}
		}
	}
	
	void LateUpdate()
	{
		if(LevelManager.instance.state == LevelManager.State.RUNNING && PlayerPrefs.GetInt("tutorialheat") == 0)
		{
			PlayerPrefs.SetInt("tutorialheat",1);
			TutorialManager.instance.DoActivate("heat");
		}
	}
	
	//set heat bar to a specific percentage based on current bar size
	public void DoAddBarPercent (float targetPercent) 
	{
		targetPercent += heatPercent;
		targetPercent = Mathf.Clamp(targetPercent, 0, 100);
		DoSetBarPercentTo(targetPercent);
	}
	
	//set heat bar to a specific percentage
	public void DoSetBarPercentTo (float targetPercent) 
	{
		// Sabotage fires on every call at or above 100, including repeated additions.
		if(targetPercent >= 100)
		{
			targetPercent = 100;
			LevelManager.instance.DoActivateSabotage(null);
		}
		heatPercent = targetPercent;
		
		targetWidth = (originalWidth * heatPercent / 100);
		barLerp = 0;
		coolLerp = 0;
		isLerping = true;
	}
}
