/*
 * Runs a spin-the-wheel sabotage while game time is frozen. Update forces Time.timeScale to 0
 * every frame, so all timing uses unscaled or realtime clocks. A click in Ready starts the spin
 * animation; after a two-second realtime minimum, a click in Spinning stops it. The animator is
 * then disabled and the wheel is turned through three scripted stages of 135, 45 and 45 degrees,
 * the last at half speed. The segment under the final angle picks a reward or penalty, which is
 * shown through resultGUI and applied to level data or bossEvent. Two realtime seconds later the
 * sabotage deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SabotageWheel : Sabotage {
    public enum SpinState { Ready, SpinMinimum, Spinning, Stop1, Stop2, Stop3, Result, End }
    [HideInInspector]
    public BossEventDeathDD bossEvent;
    public SpinState currentSpinState;

    public Transform rotationTarget;
    public Transform rotationTarget2;
    public GUI_SabotageWheelResults resultGUI;
    public List<WheelSegment> segmentsList = new List<WheelSegment>();
    public GameObject explodeParticle;

    private Transform rotationTarget2Parent;
    private WheelSegment wheelResult;
    private float startRotation;
    /// <summary>
    /// Both are z angles in degrees. startRotation is normalised into 0 to 360 before each stage,
    /// and targetRotation may run past 360.
    /// </summary>
    private float targetRotation;
    private float lerp;

    [Header("Star Result")]
    public float starResultCoinReward = 30;
    public float starResultGemReward = 1;
    public GameObject gemPrefab;
    public GameObject chestJackpotPrefab;
    public int starResultAllCoinsChance = 85;
    public int starResultFakeCoinChance;
    public int starResultBombToChestChance;
    [Header("Skull Result")]
    public float skullResultCoinMultiplier = 0.5f;
    public int skullResultAllCoinsChance = 85;
    public int skullResultFakeCoinChance;
    public int skullResultBombToChestChance;
    [Header("Coin Result")]
    public float coinResultCoinReward = 30;
    public int coinResultAllCoinsChance = 90;
    public int coinResultFakeCoinChance = 20;
    public int coinResultBombToChestChance;
    [Header("Bomb Result")]
    public int bombResultAllCoinsChance = 50;
    public int bombResultFakeCoinChance = 50;
    public int bombResultBombToChestChance = 50;

    private void OnEnable() {
        // Each enable starts the wheel back in Ready, so a reused wheel can spin again.
        currentSpinState = SpinState.Ready;
    }

    void Start() {

    }

    void Update() {
        switch (currentSpinState) {
            case SpinState.Stop1:
                // Scaled deltaTime is zero while timeScale is 0, so the stages use unscaled time.
                // Stop1 and Stop2 each take about one second.
                lerp += Time.unscaledDeltaTime;
                // Clamping lands the final frame exactly on targetRotation before the next stage
                // reads the angle back.
                lerp = Mathf.Min(lerp, 1.0f);
                rotationTarget.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startRotation, targetRotation, lerp));
                if (lerp >= 1.0f) {
                    DoStopSpin2();
                }
                break;
            case SpinState.Stop2:
                lerp += Time.unscaledDeltaTime;
                lerp = Mathf.Min(lerp, 1.0f);
                rotationTarget.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startRotation, targetRotation, lerp));
                if (lerp >= 1.0f) {
                    DoStopSpin3();
                }
                break;
            case SpinState.Stop3:
                // Half rate, so the last 45 degrees take about two seconds.
                lerp += Time.unscaledDeltaTime * 0.5f;
                lerp = Mathf.Min(lerp, 1.0f);
                rotationTarget.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(startRotation, targetRotation, lerp));
                if (lerp >= 1.0f) {
                    currentSpinState = SpinState.End;
                    ActivateWheelResult();
                }
                break;
        }
        // Time stays frozen for as long as this component updates, overriding any other change to
        // timeScale made in between.
        Time.timeScale = 0;
        Test();
    }

    void Test() {
        // Pressing A before End jumps straight to the result for the segment containing 30
        // degrees.
        if (currentSpinState != SpinState.End && Input.GetKeyDown(KeyCode.A)) {
            DoStopSpinCheat(30);
        }
    }

    public void DoClickWheel() {
        // Clicks during SpinMinimum, the Stop stages, Result and End fall through and do nothing.
        switch (currentSpinState) {
            case SpinState.Ready:
                DoStartSpin();
                break;
            case SpinState.Spinning:
                DoStopSpin();
                break;
            case SpinState.Result:
                break;
        }
    }

    public void DoStartSpin() {
        myAnimator.SetBool("spin", true);
        // The wait is realtime because scaled time is frozen. The coroutine runs only up to its
        // yield here, so the SpinMinimum assignment below still lands before the switch to
        // Spinning.
        StartCoroutine(SpinMinimumTime(2));
        currentSpinState = SpinState.SpinMinimum;
    }
    IEnumerator SpinMinimumTime(float minTime) {
        yield return new WaitForSecondsRealtime(minTime);
        currentSpinState = SpinState.Spinning;
    }

    public void DoStopSpin() {
        // Disabling the animator stops it driving the wheel, so the scripted stages start from the
        // pose where the spin animation stopped.
        myAnimator.enabled = false;
        myAnimator.StopPlayback();

        // Repeat keeps the start within 0 to 360. For example, 350 gives a target of 485, and the
        // lerp sweeps 135 degrees to an angle equivalent to 125.
        startRotation = Mathf.Repeat(rotationTarget.localEulerAngles.z, 360);
        targetRotation = startRotation + 45 + 90;
        // From here rotationTarget2 is a child of rotationTarget and turns with it.
        rotationTarget2.SetParent(rotationTarget);
        lerp = 0;
        currentSpinState = SpinState.Stop1;
    }

    public void DoStopSpin2() {
        startRotation = Mathf.Repeat(rotationTarget.localEulerAngles.z, 360);
        targetRotation = startRotation + 45;
        lerp = 0;
        currentSpinState = SpinState.Stop2;
    }

    public void DoStopSpin3() {
        startRotation = Mathf.Repeat(rotationTarget.localEulerAngles.z, 360);
        targetRotation = startRotation + 45;
        // The result is fixed from the final angle before Stop3 animates there. A start of 200
        // gives a target of 245, and the segment containing 245 wins.
        wheelResult = GetWheelSegmentByRotation(targetRotation);
        lerp = 0;
        currentSpinState = SpinState.Stop3;
    }

    /// <summary>
    /// Skips the scripted stages entirely. The state goes to End and the result is taken from the
    /// given angle, normalised into 0 to 360.
    /// </summary>
    public void DoStopSpinCheat(float targetCheatRotation) {
        myAnimator.enabled = false;
        currentSpinState = SpinState.End;
        myAnimator.StopPlayback();

        startRotation = Mathf.Repeat(rotationTarget.localEulerAngles.z, 360);
        wheelResult = GetWheelSegmentByRotation(targetCheatRotation);
        targetRotation = targetCheatRotation + 360;
        rotationTarget2.SetParent(rotationTarget);
        ActivateWheelResult();
    }

    /// <summary>
    /// Normalises the angle, then returns the first segment whose range contains it, with both ends
    /// inclusive, so a shared border goes to the earlier entry. Returns null when no segment
    /// matches. A segment from -22.5 to 22.5 is checked as 337.5 to 382.5: angle 10 becomes 370 and
    /// matches, 350 matches as is, and 100 does not match.
    /// </summary>
    private WheelSegment GetWheelSegmentByRotation(float segmentRotation) {
        segmentRotation = Mathf.Repeat(segmentRotation, 360);
        Debug.Log("CC = " + segmentRotation);
        foreach (WheelSegment segment in segmentsList) {
            float segmentCheckMin = segment.rotationMin;
            float segmentCheckMax = segment.rotationMax;
            float segmentRotationCheck = segmentRotation;
            if (segmentCheckMin < 0) {
                segmentCheckMin += 360;
                segmentCheckMax += 360;
                if (segmentRotationCheck <= segment.rotationMax) {
                    segmentRotationCheck += 360;
                }
            }
            if (segmentRotationCheck >= segmentCheckMin && segmentRotationCheck <= segmentCheckMax) {
                return segment;
            }
        }
        return null;
    }

    private void ActivateWheelResult() {
        // wheelResult is dereferenced here, so segmentsList must cover every angle the wheel can
        // stop at.
        resultGUI.DoActivate(wheelResult.resultType);
        GameObject explodePSClone = Instantiate(explodeParticle);
        // The particle is placed at offset (0, 100, -100) in the wheel's local space, then
        // detached so it stays at that world point. It is destroyed after its main duration.
        explodePSClone.transform.SetParent(rotationTarget);
        explodePSClone.transform.localPosition = new Vector3(0, 100, -100);
        explodePSClone.transform.SetParent(null);
        explodePSClone.SetActive(true);
        ParticleSystem explodePS = explodePSClone.GetComponent<ParticleSystem>();
        Destroy(explodePSClone, explodePS.main.duration);
        switch (wheelResult.resultType) {
            case WheelSegment.WheelResult.Star:
                Debug.Log("Star");
                // The loop counter is compared against a float, so a reward of 30 spawns 30 items
                // and a reward of 1.5 would spawn 2.
                for (int i = 0; i < starResultGemReward; i++) {
                    SpawnLootFromCeiling(gemPrefab);
                }
                for (int i = 0; i < starResultCoinReward; i++) {
                    SpawnLootFromCeiling(LevelManager.instance.currentLevelData.coinPrefab);
                }
                SpawnLootFromCeiling(chestJackpotPrefab);
                bossEvent.DoEnableRad(false, 15);
                bossEvent.DoSetFakeCoinSpawnChance(0, 15);

                // Star, Skull and Coin write straight into currentLevelData with no duration
                // argument, while the Bomb branch goes through bossEvent with a 15 argument.
                LevelManager.instance.currentLevelData.bombToChestRatio = starResultBombToChestChance;

                ComboManager.instance.Invoke("DoActivateLootCraze", 1);
                break;
            case WheelSegment.WheelResult.Skull:
                Debug.Log("Skull");
                GUIGoldBar.instance.DoPlayBombed();
                LevelManager.instance.current_gold = (int)(LevelManager.instance.current_gold * skullResultCoinMultiplier);
                LevelManager.instance.currentLevelData.coinSpawnChance = skullResultAllCoinsChance;
                LevelManager.instance.currentLevelData.fakeCoinSpawnChance = skullResultFakeCoinChance;
                LevelManager.instance.currentLevelData.bombToChestRatio = skullResultBombToChestChance;
                break;
            case WheelSegment.WheelResult.Coin:
                Debug.Log("Coin");
                for (int i = 0; i < coinResultCoinReward; i++) {
                    SpawnLootFromCeiling(LevelManager.instance.currentLevelData.coinPrefab);
                }
                LevelManager.instance.currentLevelData.coinSpawnChance = coinResultAllCoinsChance;
                LevelManager.instance.currentLevelData.fakeCoinSpawnChance = coinResultFakeCoinChance;
                LevelManager.instance.currentLevelData.bombToChestRatio = coinResultBombToChestChance;
                ComboManager.instance.Invoke("DoActivateLootCraze", 1);
                break;
            case WheelSegment.WheelResult.Bomb:
                Debug.Log("Bomb");
                bossEvent.DoSetCoinSpawnChance(bombResultAllCoinsChance, 15);
                bossEvent.DoSetFakeCoinSpawnChance(bombResultFakeCoinChance, 15);
                bossEvent.DoSetBombToChestChance(bombResultBombToChestChance, 15);
                break;
        }
        // The wheel stays up for two realtime seconds after the result before it deactivates.
        StartCoroutine(Deactivate());
    }

    private void SpawnLootFromCeiling(GameObject lootPrefab) {
        // Loot starts 700 units above a random board position, with gravity and physics switched
        // on and rotation frozen so it falls straight.
        Vector3 spawnPosition = GameBoardBounds.instance.GetRandomPosition();
        spawnPosition += new Vector3(0, 700, 0);
        GameObject coinClone = Instantiate(lootPrefab);
        coinClone.SetActive(true);
        coinClone.transform.position = spawnPosition;
        Rigidbody coinRB = coinClone.GetComponent<Rigidbody>();
        coinRB.useGravity = true;
        coinRB.isKinematic = false;
        coinRB.constraints = RigidbodyConstraints.FreezeRotation;
        ConstantForce coinCF = coinClone.GetComponent<ConstantForce>();
        if (coinCF) {
            coinCF.enabled = true;
        }
    }

    IEnumerator Deactivate() {
        yield return new WaitForSecondsRealtime(2);
        DoDeactivate();
    }

    /// <summary>
    /// The animator was disabled when the spin stopped, so it is turned back on for the next use.
    /// </summary>
    public override void DoDeactivate() {
        base.DoDeactivate();
        myAnimator.enabled = true;
        resultGUI.DoDeactivate();
    }

    void OnDeactivated() {
        bossEvent.DoClearSabo();
    }
}

/// <summary>
/// Describes one wheel result and the angle range it covers. rotationMin may be negative so that a
/// range can cross 0 degrees.
/// </summary>
[System.Serializable]
public class WheelSegment {
    public enum WheelResult { Star, Skull, Coin, Bomb }
    public WheelResult resultType;
    public float rotationMin;
    public float rotationMax;

    [HideInInspector]
    public float rotationCenter {
        get {
            // The midpoint of the range: -22.5 and 22.5 give 0.
            return (rotationMin + rotationMax) / 2;
        }
    }
}
