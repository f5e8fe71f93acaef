/*
 * Advances the engine in fixed 1/60 s frames, each with optional touches, and after every frame
 * makes a pass over the scene that sends, through SendMessage, the messages the game's animation
 * clips would raise as events. No clip plays, so each pass decides which events are due from
 * animator state names, normalized time and parameters. Frame, Run and Tap all step through Frame,
 * so every step is followed by that pass. The set sent is shared across passes and stops one-shot
 * messages from repeating; the fade animator is the only entry ever removed from it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The rest of the host's part: frames with touches, and the animation events that the game's clips
/// would fire, sent when the clip that carries them has played (no clip plays here).
/// </summary>
public static class Host
{
    /// <summary>
    /// Objects that have already been sent a one-shot message; entries persist from pass to pass.
    /// </summary>
    static readonly HashSet<Object> sent = new HashSet<Object>();

    /// <summary>One frame with the given touches, then the animation events that came due in it.</summary>
    public static void Frame(params Touch[] touches)
    {
        // The step comes first, so the pass below reads the animator state after this frame's
        // update.
        Engine.Step(1f / 60f, touches);
        SendAnimationEvents();
    }

    public static void Run(float seconds)
    {
        // Counts time in 1/60 s steps, so Run(1.5f) makes about 90 frames; rounding in the running
        // float sum can add one more.
        for (var t = 0f; t < seconds; t += 1f / 60f)
        {
            Frame();
        }
    }

    /// <summary>Presses and releases a finger on a world point (the camera maps it one to one).</summary>
    public static void Tap(Vector3 point)
    {
        // Began and Ended go in two separate frames, so a tap lasts two frames and two event
        // passes.
        Frame(Engine.TouchAt(point, TouchPhase.Began));
        Frame(Engine.TouchAt(point, TouchPhase.Ended));
    }

    /// <summary>
    /// True once layer 0 is in the named state and its normalized time has passed 1, that is, after
    /// the first full play of its clip.
    /// </summary>
    static bool Ended(Animator animator, string state) =>
        animator.GetCurrentAnimatorStateInfo(0).IsName(state) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1;

    /// <summary>
    /// HashSet.Add returns false for an object already present, so this is true only the first time
    /// for each object.
    /// </summary>
    static bool Once(Object target) => sent.Add(target);

    static void Send(Component target, string message)
    {
        // Unity's truth test on objects also fails for destroyed ones, so a target destroyed
        // earlier in the pass gets no message.
        if (target)
        {
            target.SendMessage(message);
        }
    }

    public static void SendAnimationEvents()
    {
        var screen = GUILoadingScreen.instance;
        if (screen && screen.fadeAnim.gameObject.activeInHierarchy)
        {
            // Fade-in counts as finished once normalized time passes 1, whatever state the fade
            // animator is in.
            var fadeInEnded = screen.fadeAnim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1;
            // OnFadeInComplete goes out once per fade-in. When show turns false and loading has
            // stopped, removing the fade animator from sent succeeds only if that message went
            // out, so fade-out start and complete each come once, in that order, and the next
            // fade-in can fire again.
            if (screen.fadeAnim.GetBool("show") && fadeInEnded && Once(screen.fadeAnim))
            {
                Send(screen, "OnFadeInComplete");
            }
            else if (!screen.fadeAnim.GetBool("show") && !screen.isLoading && sent.Remove(screen.fadeAnim))
            {
                Send(screen, "OnFadeOutStart");
                Send(screen, "OnFadeOutComplete");
            }
        }

        foreach (var loot in Object.FindObjectsOfType<Loot>())
        {
            var animator = loot.GetComponent<Animator>();
            // A coin that has been picked and has played its pick clip is told to destroy itself.
            if (loot is CoinNew && animator.GetBool("pick") && Ended(animator, "COIN_PICK"))
            {
                Send(loot, "DoDestroy");
            }
            // Sea and volcano chests both use the SeaChest clip names; recovery is sent on every
            // pass while canTap is false and either clip has ended.
            if (!loot.canTap && (loot is Chest_SeaChest || loot is Chest_VolcanoChest) && (Ended(animator, "SeaChest_Tap") || Ended(animator, "SeaChest_Release")))
            {
                Send(loot, "OnTapRecover");
            }
        }

        foreach (var slime in Object.FindObjectsOfType<Slimeking_Slime>())
        {
            // A pool is made once per slime, and only after its pool component is enabled and the
            // spawn clip has played.
            if (slime.slimePool.enabled && Ended(slime.myAnim, "SLIME_SPAWN") && Once(slime))
            {
                Send(slime, "DoCreatePool");
            }
        }
        foreach (var ink in Object.FindObjectsOfType<Katooloo_Ink>())
        {
            if (Ended(ink.myAnim, "SLIME_SPAWN") && Once(ink))
            {
                Send(ink, "DoCreatePool");
            }
        }

        foreach (var sabotage in Object.FindObjectsOfType<Sabotage>())
        {
            var animator = sabotage.GetComponent<Animator>();
            // Deactivation is sent on every pass while show is false.
            if ((sabotage is SabotageSlimeBomb || sabotage is SabotageWheel) && !animator.GetBool("show"))
            {
                Send(sabotage, "OnDeactivated");
            }
            // Hack skulls are activated on the first pass that finds them.
            if (sabotage is SabotageHackSkulls && Once(sabotage))
            {
                Send(sabotage, "OnActivated");
            }
            if (sabotage is SabotageHackSkulls && animator.GetBool("destroy"))
            {
                Send(sabotage, "OnDeactivated");
            }
            if (sabotage is SabotageRitual ritual)
            {
                RitualEvents(ritual, animator);
            }
        }
        foreach (var intro in Object.FindObjectsOfType<HackIntro>())
        {
            // Each intro is ended on the same pass that finds it.
            Send(intro, "OnIntroEnd");
        }
        foreach (var skull in Object.FindObjectsOfType<HackSkull>().Where(s => s.GetComponent<Animator>().GetBool("destroy")))
        {
            Send(skull, "OnDestroyed");
        }
        foreach (var sigil in Object.FindObjectsOfType<RitualSigil>().Where(s => s.GetComponent<Animator>().GetBool("destroy")))
        {
            Send(sigil, "OnDestroyed");
        }

        foreach (var animator in Object.FindObjectsOfType<Animator>())
        {
            // The cast gives both sides of ?? the type Component, so either end cutscene component
            // is found.
            var end = (Component)animator.GetComponent<Cutscene_FF_End>() ?? animator.GetComponent<Cutscene_DD_End>();
            // Once(animator) holds on the first pass and shows the background and auto-scroll; on
            // the next pass it fails and Once(end) holds, so OnEndCutscene follows one pass later
            // and none of the three repeats.
            if (end && animator.enabled && Once(animator))
            {
                Send(end, "DoShowBackground");
                Send(end, "DoShowAutoScroll");
            }
            else if (end && animator.enabled && Once(end))
            {
                Send(end, "OnEndCutscene");
            }
        }
    }

    /// <summary>Each round of the ritual spawns its sigils (3, 4, then 5); after the third the ritual ends.</summary>
    static void RitualEvents(SabotageRitual ritual, Animator animator)
    {
        // Rounds 0, 1 and 2 ask for round + 3 sigils once no sigil is left: round 1 sends
        // Spawn4Sigils. Round 3 deactivates the ritual, once per animator.
        var round = animator.GetInteger("state");
        var sigilsLeft = Object.FindObjectsOfType<RitualSigil>().Any();
        if (round < 3 && !sigilsLeft)
        {
            Send(ritual, "Spawn" + (round + 3) + "Sigils");
        }
        if (round == 3 && Once(animator))
        {
            Send(ritual, "OnDeactivated");
        }
    }
}
