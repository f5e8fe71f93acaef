/*
 * Runs a timed list of boss events against the level clock. Each frame it fires the next event
 * once LevelManager's current_time reaches that event's time, then moves on. Subclasses fill
 * events in their Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BossEventManager : MonoBehaviour
{
    protected List<BossEvent> events = new List<BossEvent>();
    int currentEventIndex = -1;
    // eventIndex that is currently in-game    
    int nextEventIndex;
    // eventIndex that will play next

    // Use this for initialization
    void Start()
    {        
    }

    // Update is called once per frame
    void Update()
    {
        if (events.Count <= 0)
        {
            return;
        }

        if (nextEventIndex < events.Count)
        {
            float elapsed = LevelManager.instance.current_time;
            // Only one event can fire per frame, and an event is never fired twice because the
            // index only moves forward.
            if (elapsed >= events[nextEventIndex].eventTime)
            {
                if (currentEventIndex != nextEventIndex)
                {
                    Debug.Log("BossEventIndex = " + nextEventIndex);
                    currentEventIndex = nextEventIndex;
                    events[nextEventIndex].eventAction();
                    nextEventIndex += 1;
                }
            }
        }
    }
}

/// <summary>
/// A level-clock time paired with the action to run once the clock reaches it.
/// </summary>
public class BossEvent
{    
    public float eventTime;
    public UnityAction eventAction;

    public BossEvent(float time, UnityAction action)
    {
        eventTime = time;
        eventAction = action;
    }
}
