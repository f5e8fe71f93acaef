/*
 * Flashes the MeshRenderer's material colour and the linked SpriteRenderer toward targetColour
 * over bounceDuration, then runs progress back down. When progress drops to zero, both renderers
 * are set back to the colour read from the material at Start. DoActivate restarts a flash from
 * zero progress, even mid-flash. The aaa flag marks the rising phase.
 */
using UnityEngine;

public class BounceColour : MonoBehaviour {
    public Color targetColour;
    public float bounceDuration = 0.4f;

    private Color startColour;
    private float lerp;

    private bool isActivated;
    private bool aaa;

    private MeshRenderer myRenderer;
    public SpriteRenderer myRenderer2;

    void Start() {
        myRenderer = GetComponent<MeshRenderer>();
        // The sprite has no start colour of its own. It is driven from and restored to this
        // material colour, so both renderers finish on the same value.
        startColour = myRenderer.material.color;
    }

    void Update() {
        if (isActivated == true) {
            if (aaa == true) {
                lerp += Time.deltaTime / bounceDuration;
                myRenderer.material.color = Color.Lerp(startColour, targetColour, lerp);
                myRenderer2.color = Color.Lerp(startColour, targetColour, lerp);
                if (lerp >= 1) {
                    aaa = false;
                }
            }
            else {
                lerp -= Time.deltaTime / bounceDuration;
                myRenderer.material.color = Color.Lerp(targetColour, startColour, lerp);
                myRenderer2.color = Color.Lerp(targetColour, startColour, lerp);
                if (lerp <= 0) {
                    // The explicit assignments fix both renderers on startColour once the flash
                    // ends, whatever the last interpolated frame showed.
                    myRenderer.material.color = startColour;
                    myRenderer2.color = startColour;
                    isActivated = false;
                }
            }
        }
    }

    public void DoActivate() {
        lerp = 0;
        aaa = true;
        isActivated = true;
    }
}
