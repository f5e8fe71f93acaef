/*
 * Runs the skull-clicking hack. OnActivated spawns maxSkullsAtATime skulls at random spots inside
 * this panel, and each skull reports back through OnSkullDestroyed. Replacements keep the board
 * topped up until targetSkulls have been destroyed. Damage animations and shakes mark progress,
 * and OnDeactivated removes any leftover skulls and calls BossEventJANE.DoClearHack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SabotageHackSkulls : Sabotage
{
    [HideInInspector]
    public BossEventJANE bossEvent;

    public Animator myAnim;
    public ShakeSingle shake;
    public GameObject hackSkullPrefab;

    private List<BoxCollider2D> skulls = new List<BoxCollider2D>();
    private int skullsSpawned;
    private int skullsDestroyed;
    public int targetSkulls = 10;
    public int maxSkullsAtATime = 3;

    // Use this for initialization
    void Start()
    {
        // Overrides any inspector value with the ShakeSingle found on this object or a parent.
        shake = GetComponentInParent<ShakeSingle>();
    }

    void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {    
    }

    IEnumerator SpawnInitialSkulls()
    {
        // All starting skulls are spawned in one frame; each call adds one entry, so the loop
        // stops at the limit.
        while (skulls.Count < maxSkullsAtATime)
        {
            SpawnSkull();
        }
        yield return null;
    }

    void SpawnSkull()
    {
        GameObject skullObj = Instantiate(hackSkullPrefab);
        skullObj.SetActive(true);
        skullObj.transform.SetParent(GameObject.FindGameObjectWithTag("canvas").transform);
        skullObj.transform.localScale = Vector3.one;

        HackSkull skullObjData = skullObj.GetComponent<HackSkull>();
        skullObjData.sabo = this;

        RectTransform rect = GetComponent<RectTransform>();
        // The spawn area is inset by 10% of the width and 15% of the height on each side, so
        // skulls stay inside the frame.
        float offsetX = rect.rect.size.x * 0.1f;
        float offsetY = rect.rect.size.y * 0.15f;
        Vector3 randomPos = new Vector3(Random.Range(rect.rect.xMin + offsetX, rect.rect.xMax - offsetX), Random.Range(rect.rect.yMin + offsetY, rect.rect.yMax - offsetY), 0.0f);
        skullObj.GetComponent<RectTransform>().anchoredPosition3D = randomPos;

        skulls.Add(skullObj.GetComponent<BoxCollider2D>());
    }

    public void OnSkullDestroyed(BoxCollider2D targetSkull)
    {        
        skulls.Remove(targetSkull);
        skullsDestroyed += 1;

        // Damage stages at the 3rd, 5th and 8th destroyed skull replay their animation from the
        // start.
        if (skullsDestroyed == 3)
        {
            myAnim.Play("HACKFRAME_DAMAGE", -1, 0.0f);
            shake.DoShake(0.5f, 2.0f);
        } else if (skullsDestroyed == 5)
        {
            myAnim.Play("HACKFRAME_DAMAGE_2", -1, 0.0f);
            shake.DoShake(0.5f, 2.0f);
        }
        else if (skullsDestroyed == 8)
        {
            myAnim.Play("HACKFRAME_DAMAGE_3", -1, 0.0f);
            shake.DoShake(0.5f, 2.0f);
        }
        if (skullsDestroyed >= targetSkulls)
        {
            myAnim.SetBool("destroy", true);            
            shake.DoShake();
        } else
        {
            // Spawns a replacement only while the total spawned stays within targetSkulls. With 10
            // and 3, the 7th kill spawns the 10th skull, the 8th kill spawns none, and the last
            // two on screen finish the hack.
            if (skullsDestroyed + maxSkullsAtATime <= targetSkulls)
            {
                SpawnSkull();
            }
        }
    }

    void OnActivated()
    {
        StartCoroutine(SpawnInitialSkulls());
    }

    void OnDeactivated()
    {
        // DoDestroy reports each skull back, which removes it from this list, so the loop runs
        // over a copy.
        foreach (BoxCollider2D skull in skulls.ToArray())
        {
            skull.GetComponent<HackSkull>().DoDestroy();
        }

        bossEvent.DoClearHack();
        gameObject.SetActive(false);
    }
}
