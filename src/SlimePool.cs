/*
 * A slime pool that starts at the monster's body and slides to a random board position. As a
 * trigger, it contaminates real coins resting in it. DoCreatePool plays the splash sound, moves
 * the splash particle to the pool and destroys the parent object after the particle's start
 * lifetime.
 */
using UnityEngine;

public class SlimePool : MonoBehaviour {
    public ParticleSystem splashParticle;
    public Texture contaminatedSlimeTexture;
    private float timer;
    public float lifeTime = 3.5f;
    private bool isActivated;
    private bool isMoving = true;

    private Vector3 targetPosition;
    private float moveLerp;

    void Start() {
        transform.root.position = LevelManager.instance.MonsterBody.transform.position;
        targetPosition = GameBoardBounds.instance.GetRandomPosition();
        // As a trigger, coins pass through the pool but still raise OnTriggerStay.
        GetComponent<BoxCollider>().isTrigger = true;
    }

    void Update() {
        if (isMoving) {
            // Each frame moves from the current position by a rising fraction, so the move eases
            // out and reaches the target once moveLerp hits 1, after about one second.
            moveLerp += Time.deltaTime;
            moveLerp = Mathf.Min(1, moveLerp);
            transform.root.position = Vector3.Lerp(transform.root.position, targetPosition, moveLerp);
            if (moveLerp >= 1) {
                isMoving = false;
            }
        }
    }

    private void OnTriggerStay(Collider other) {
        // Only real coins are spoiled, and each one gets the contaminated texture.
        if (other.tag == "coin" && other.GetComponent<CoinNew>().type == CoinNew.Type.REAL) {
            other.GetComponent<CoinNew>().DoContaminate();
            other.GetComponentInChildren<MeshRenderer>().material.mainTexture = contaminatedSlimeTexture;
        }
    }

    public void DoCreatePool() {
        SoundManager.instance.DoPlaySFX("slime");
        splashParticle.transform.position = transform.position;
        // Only the constant form of startLifetime is read to time the destruction.
        Destroy(transform.parent.gameObject, splashParticle.main.startLifetime.constant);
    }
}
