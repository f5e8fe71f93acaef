/*
 * Runs a fade-and-load sequence that survives scene loads. DoActivate freezes time and shows the
 * fade. OnFadeInComplete runs every queued load action, and LateUpdate hides the fade once each
 * action has reported progress. OnFadeOutComplete runs the caller's action and restores time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class GUILoadingScreen : MonoBehaviour 
{ 
	public static GUILoadingScreen instance;
	public Animator loadingAnim;
	public Animator fadeAnim;
	
	UnityAction 		fadeOutAction;
	List<UnityAction> 	itemsToLoad     = new List<UnityAction>();
	int 				currentItemLoadedCount;
	
	public bool isLoading;
    
	void Awake () 
	{ 
		// The first instance is kept; any later copy destroys its whole root object.
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(transform.root.gameObject);
		}
		else
		{
			Destroy(transform.root.gameObject);
		}
	}
    
	// Update is called once per frame
	void Update () 
	{
	
	}
 	
	void LateUpdate()
	{
		// With no items queued, 0 >= 0 holds at once, so the fade is hidden on the first
		// LateUpdate after activation.
		if(isLoading == true && currentItemLoadedCount >= itemsToLoad.Count)
		{
			isLoading = false;
			itemsToLoad.Clear();
			fadeAnim.SetBool("show", false);
		}
	}
	
	public void DoActivate (UnityAction onFadeOut = null) 
	{
		currentItemLoadedCount = 0;
		isLoading = true;
		fadeOutAction = onFadeOut;
		fadeAnim.gameObject.SetActive(true);
		loadingAnim.gameObject.SetActive(true);
		// Time stays frozen until OnFadeOutComplete sets it back to 1.
		Time.timeScale = 0;
		fadeAnim.SetBool("show", true);
	}
	
	public void OnFadeOutStart()
	{
		loadingAnim.gameObject.SetActive(false);
	}
	
	public void OnFadeInComplete()
	{
		foreach(UnityAction action in itemsToLoad)
		{
			action();
		}
	}
	
	
	public void OnFadeOutComplete()
	{
		if(fadeOutAction != null)
			fadeOutAction();
		
		fadeAnim.gameObject.SetActive(false);
		Time.timeScale = 1;
	}
	
	public void DoAddItemToLoad (UnityAction action) 
	{
		// Appending to the delegate means invoking an item also increments the loaded count after
		// the item's own work.
		action += DoUpdateLoadingProgress;
		itemsToLoad.Add(action);
	}
	
	public void DoUpdateLoadingProgress () 
	{
		currentItemLoadedCount++;
	}
}
