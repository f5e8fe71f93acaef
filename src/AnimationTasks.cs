/*
 * Polls registered Animators and, once the current layer-0 state has played past its end with no
 * transition under way, runs the task's callback and drops it. Update is a plain static method, so
 * tasks only advance when something calls it.
 */
using UnityEngine;
using System.Collections.Generic;

internal static class AnimationTasks
{
	public class AnimatorTask
	{
		public Animator anim;
		public AnimationCallback callback;
	}
	
	private static List<AnimatorTask> tasks = new List<AnimatorTask>();

	public static void Update()
	{
		foreach(AnimatorTask task in tasks)
		{
			if(task.anim == null)
			{
				// The loop breaks straight after Remove because carrying on with a modified list
				// would throw, so at most one task is removed per call.
				tasks.Remove(task);
				break;
			}
			
			if(!isAnimatorPlaying(task.anim))
			{
				task.callback();
				tasks.Remove(task);
				break;
			}
		}
	}

	private static bool isAnimatorPlaying (Animator anim)
	{
		if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 && !anim.IsInTransition(0))
			return false;
		
		return true;
	}

	public static void AddTask(Animator anim, AnimationCallback cb)
	{
		anim.gameObject.SetActive(true);
		tasks.Add(new AnimatorTask() { anim = anim, callback = cb});
	}
}
