/*
 * Drives the gold bar UI through a static instance. A coin is spawned at a screen point on the
 * prefab's canvas, and when its lerp finishes the bar bounces, the bagged particles play, and a
 * WIN level state moves to END. The A and S keys trigger the bounce and the particles directly.
 */
using UnityEngine;
using UnityEngine.Events;

public class GUIGoldBar : MonoBehaviour 
{
	public static GUIGoldBar instance;
	public GameObject pickCoinAnimationPrefab;
	public ParticleSystem baggedParticle;
	public ParticleSystem bombedParticle;
	Animator myAnimator;
	
	// Use this for initialization
	void Awake () 
	{
		instance = this;
		myAnimator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.A))
			Bounce();
		if(Input.GetKeyDown(KeyCode.S))
			baggedParticle.Play();
	}
	
	void Bounce () 
	{
		// Layer -1 with normalized time 0 restarts the state from its start even while it is
		// already playing.
		myAnimator.Play("GOLDBAR_PICKUP", -1, 0);
	}
	
	public void DoCreateCoinLerp (Vector3 startPosition) 
	{
		GameObject coin = GameObject.Instantiate(pickCoinAnimationPrefab) as GameObject;
		coin.SetActive(true);
		// The coin is parented to the prefab's root, which must also carry the Canvas read below.
		coin.transform.SetParent(pickCoinAnimationPrefab.transform.root);
		coin.transform.localScale = Vector3.one;
		
		Canvas can = pickCoinAnimationPrefab.transform.root.GetComponent<Canvas>();
		
		Vector2 mousePos;
		// The screen point becomes a canvas-local point, then world space, so the coin appears
		// under that point.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(can.transform as RectTransform, startPosition, can.worldCamera, out mousePos);
		coin.transform.position = can.transform.TransformPoint(mousePos);
		
		coin.GetComponent<LerpToTransform2D>().DoLerpToTarget(coin.transform.position, ()=>
		{
			if(LevelManager.instance.state == LevelManager.State.WIN)
			{
				LevelManager.instance.state = LevelManager.State.END;
			}
			Bounce();
			baggedParticle.Play();
		});
	}
	
	public void DoPlayBombed()
	{
		bombedParticle.Play();
	}
}
