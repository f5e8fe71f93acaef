/*
 * Runs the ritual sabotage. The SpawnNSigils methods place three, four or five sigils at fixed
 * offsets and reset the hold count, and each RitualSigil adds or removes one as it is pressed or
 * released. When every sigil is held at once, they are all destroyed and the animator's state
 * integer steps forward. OnDeactivated hands control back to BossEventDemonQueen.DoClearRitual.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SabotageRitual : Sabotage
{
    [HideInInspector]
    public BossEventDemonQueen bossEvent;

    public Animator myAnim;
    public GameObject sigilPrefab;
    public AudioClip circleSpawnSFX;
    public AudioClip circleDestroySFX;
    int currentHoldCounter;
    private List<RitualSigil> sigilList = new List<RitualSigil>();
    bool isActivated;

    // Use this for initialization
    void Start()
    {
        myAnim = GetComponent<Animator>();
    }

    void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // In the Windows editor a right click adds one to the hold count, as if a sigil were
        // pressed.
        if (Application.platform == RuntimePlatform.WindowsEditor && Input.GetMouseButtonDown(1))
        {
            DoAddSigilHoldCounter(1);
        }
    }

    void SpawnSigil(Vector3 targetPosition)
    {
        GameObject sigilObj = Instantiate(sigilPrefab);
        sigilObj.SetActive(true);
        // Copies are siblings of the prefab, so the fixed offsets are relative to the prefab's
        // parent.
        sigilObj.transform.SetParent(sigilPrefab.transform.parent);
        sigilObj.transform.localScale = Vector3.one;
        sigilObj.transform.localPosition = targetPosition;

        RitualSigil sigilData = sigilObj.GetComponent<RitualSigil>();
        sigilData.sabo = this;

        sigilList.Add(sigilData);
    }

    void Spawn3Sigils()
    {
        SoundManager.instance.DoPlaySFX(circleSpawnSFX);
        currentHoldCounter = 0;
        SpawnSigil(new Vector3(0, 340, 0));
        SpawnSigil(new Vector3(300, -170, 0));
        SpawnSigil(new Vector3(-300, -170, 0));
        isActivated = true;
    }

    void Spawn4Sigils()
    {
        SoundManager.instance.DoPlaySFX(circleSpawnSFX);
        currentHoldCounter = 0;
        SpawnSigil(new Vector3(0, 340, 0));
        SpawnSigil(new Vector3(0, -340, 0));
        SpawnSigil(new Vector3(340, 0, 0));
        SpawnSigil(new Vector3(-340, 0, 0));
        isActivated = true;
    }

    void Spawn5Sigils()
    {
        SoundManager.instance.DoPlaySFX(circleSpawnSFX);
        currentHoldCounter = 0;
        SpawnSigil(new Vector3(0, 340, 0));
        SpawnSigil(new Vector3(320, 120, 0));
        SpawnSigil(new Vector3(-320, 120, 0));
        SpawnSigil(new Vector3(200, -300, 0));
        SpawnSigil(new Vector3(-200, -300, 0));
        isActivated = true;
    }

    public void DoAddSigilHoldCounter(int toAdd)
    {
        // Counts arriving before a spawn or after completion, such as a release after the sigils
        // were cleared, are ignored.
        if (!isActivated)
        {
            return;
        }

        currentHoldCounter += toAdd;

        // Completes only when all sigils are held together. With three sigils, holding two gives 2
        // and nothing happens; the third makes 3, which equals the count.
        if (currentHoldCounter >= sigilList.Count)
        {
            foreach (RitualSigil sigilObj in sigilList)
            {
                sigilObj.DoDestroy();
            }
            sigilList.Clear();
            isActivated = false;

            SoundManager.instance.DoPlaySFX(circleDestroySFX);
            Flash.instance.DoFlash(1, 0.1f, 0.1f);

            int sabState = myAnim.GetInteger("state");
            myAnim.SetInteger("state", ++sabState);
        }
    }

    void OnDeactivated()
    {
        bossEvent.DoClearRitual();
    }
}
