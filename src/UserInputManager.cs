/*
 * Sends pointer input to 3D objects that implement Clickable3D. Each frame it casts a ray from the
 * main camera against threeDLayer. In the Windows and macOS editors the ray goes through the
 * mouse; on Android and iOS it goes through each touch. A hit object gets press, hold and release
 * calls. With canSwipe on, dragging over objects also presses them. Any release resets hasLooted.
 * Other platforms get no handling here.
 */
using UnityEngine;

public class UserInputManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the ad manager reaches input through this field.
    /// </summary>
    public static UserInputManager instance;
    public bool canInput = true;
    public bool canSwipe;
    public LayerMask threeDLayer;

    [HideInInspector]
    public bool hasLooted = false;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        CheckClick();
    }

    void CheckClick()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit _3DHit;

            // The ray is 9999 units long and tests only colliders on threeDLayer.
            if (Physics.Raycast(cameraRay, out _3DHit, 9999, threeDLayer))
            {
                Clickable3D clickable = _3DHit.transform.GetComponent<Clickable3D>();
                if (clickable != null)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        clickable.DoMouseDown();
                    }

                    if (Input.GetMouseButton(0))
                    {
                        clickable.DoHold();
                    }

                    // While the button is held, swiping adds DoMouseDown and DoHold calls every
                    // frame on top of the DoHold above. This way a drag presses each object it
                    // crosses.
                    if (canSwipe && Input.GetMouseButton(0))
                    {
                        clickable.DoMouseDown();
                        clickable.DoHold();
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        clickable.DoMouseUp();
                    }
                }
            }

            // This is cleared on any release, whether or not the ray hit anything.
            if (Input.GetMouseButtonUp(0))
            {
                hasLooted = false;
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            foreach (Touch t in Input.touches)
            {
                Ray cameraRay = Camera.main.ScreenPointToRay(t.position);
                RaycastHit _3DHit;

                if (Physics.Raycast(cameraRay, out _3DHit, 9999, threeDLayer))
                {
                    Clickable3D clickable = _3DHit.transform.GetComponent<Clickable3D>();
                    if (clickable != null)
                    {
                        if (t.phase == TouchPhase.Began)
                        {
                            clickable.DoMouseDown();
                        }

                        // Unlike the mouse path, hold fires only while the touch is stationary,
                        // not while it is moving.
                        if (t.phase == TouchPhase.Stationary)
                        {
                            clickable.DoHold();
                        }

                        if (canSwipe)
                        {
                            if (t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
                            {
                                //exception for chest swiping
                                bool valid = !_3DHit.transform.GetComponent<Chest>() && !_3DHit.transform.GetComponent<Chest_SeaChest>() && !_3DHit.transform.GetComponent<Chest_LabChest>() && !_3DHit.transform.GetComponent<Chest_VolcanoChest>() && !_3DHit.transform.GetComponent<Chest_DeathChest>(); ;

                                // Swipe presses skip objects that carry any of the five chest
                                // components, so sliding onto a chest does not press it. The mouse
                                // path has no such check.
                                if (valid)
                                {
                                    clickable.DoMouseDown();
                                    clickable.DoHold();
                                }
                            }
                        }

                        if (t.phase == TouchPhase.Ended)
                        {
                            clickable.DoMouseUp();
                        }
                    }
                }

                if (t.phase == TouchPhase.Ended)
                {
                    hasLooted = false;
                }
            }
        }
    }
}

public delegate void AnimationCallback();
/// <summary>
/// The bool results of these three methods are ignored by UserInputManager.
/// </summary>
public interface Clickable3D
{
    bool DoMouseDown();
    bool DoHold();
    bool DoMouseUp();
}
