using UnityEngine;

/// <summary>
/// Base of coins, chests and bombs. Thrown loot travels from the monster to a board point and can
/// be tapped only once it lands. A loot that goes leaves LevelManager.loots.
/// </summary>
public class Loot : MonoBehaviour, Clickable3D
{
    /// <summary>
    /// True by default, so loot that is not thrown (chest bursts, wheel drops) is tappable at once.
    /// </summary>
    [HideInInspector]
    public bool canTap = true;

    protected Animator myAnimator;

    Vector3 moveStart;
    Vector3 moveTarget;
    float moveDuration;
    float moveTime;
    bool isMoving;

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
    }

    protected virtual void Update()
    {
        if (isMoving)
        {
            moveTime += Time.deltaTime;
            float lerp = Mathf.Min(moveTime / moveDuration, 1);
            transform.position = Vector3.Lerp(moveStart, moveTarget, lerp);
            if (lerp >= 1)
            {
                isMoving = false;
                canTap = true;
            }
        }
    }

    /// <summary>
    /// Moves from where it is to target over the given seconds of game time; not tappable until
    /// it arrives.
    /// </summary>
    public void MoveTo(Vector3 target, float seconds)
    {
        moveStart = transform.position;
        moveTarget = target;
        moveDuration = seconds;
        moveTime = 0;
        isMoving = true;
        canTap = false;
    }

    public virtual bool DoMouseDown()
    {
        if (!UserInputManager.instance.canInput || !canTap)
        {
            return false;
        }
        return true;
    }

    public virtual bool DoHold()
    {
        if (!UserInputManager.instance.canInput || !canTap)
        {
            return false;
        }
        return true;
    }

    public virtual bool DoMouseUp()
    {
        if (!UserInputManager.instance.canInput || !canTap)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Plays the despawn and goes when it ends. LevelManager calls this while it loops over
    /// loots, so the list is left alone until DoDestroy.
    /// </summary>
    public void DoDespawn()
    {
        canTap = false;
        isMoving = false;
        myAnimator.Play("LOOT_DESPAWN", -1, 0);
        AnimationTasks.AddTask(myAnimator, DoDestroy);
    }

    /// <summary>
    /// Leaves LevelManager.loots and destroys the object.
    /// </summary>
    public void DoDestroy()
    {
        LevelManager.instance.loots.Remove(this);
        Destroy(gameObject);
    }
}
