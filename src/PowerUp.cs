/*
 * A target that reacts to a hit from the object named Line. It hides itself, fires HitPowerUp plus
 * the event matching powerUpEvent, spawns a derezzed copy whose pieces are knocked away, and shows
 * a pulsing label. The ShowPowerupText coroutine destroys both the label and the power-up when its
 * animation ends, about 0.44 seconds of scaled time after the hit.
 */
using System.Collections;
using UnityStandardAssets.ImageEffects;
using UnityEngine;

public class PowerUp : Target {
    private const int FONT_ZOOM_AMT = 20;

    public GameObject derezzed, powerUpText;
    public PowerUpEvent powerUpEvent;

    private GameObject derezzedClone;
    /// <summary>
    /// Set on the first valid hit so that later collisions during the exit animation don't fire the
    /// events again or spawn more debris.
    /// </summary>
    private bool isDestroying = false;

    void OnCollisionEnter(Collision other) {
        if (other.gameObject.name == "Line" && !isDestroying) {
            isDestroying = true;
            Renderer renderer = GetComponent<Renderer>();
            
            // Without a renderer on the root, only the direct children's renderers are hidden;
            // deeper descendants stay visible.
            if (renderer != null) {
                renderer.enabled = false;
            } else {
                for (byte i = 0; i < transform.childCount; ++i) {
                    GameObject child = transform.GetChild(i).gameObject;
                    Renderer childRenderer = child.GetComponent<Renderer>();

                    if (childRenderer != null) {
                        childRenderer.enabled = false;
                    }
                }
            }

			EventManager.TriggerEvent("HitPowerUp");
            switch (powerUpEvent) {
                case PowerUpEvent.GlitterBomb:
                    EventManager.TriggerEvent("GlitterBomb");
                    break;
                case PowerUpEvent.FrozenTime:
                    EventManager.TriggerEvent("FrozenTime");
                    break;
                case PowerUpEvent.DoublePoints:
                    EventManager.TriggerEvent("DoublePoints");
                    break;
            }

            if (derezzedClone == null)
            {
                derezzedClone = Instantiate(derezzed, transform.position, transform.rotation) as GameObject;
                derezzedClone.layer = gameObject.layer;

                // Each piece of the derezzed copy takes the power-up's layer and gets an impulse
                // from NormalizedCollisionDir with 5 as its last argument. Every direct child must
                // have a Rigidbody, or AddForce throws.
                for (byte i = 0; i < derezzedClone.transform.childCount; ++i)
                {
                    GameObject child = derezzedClone.transform.GetChild(i).gameObject;
                    child.layer = derezzedClone.layer;
                    Rigidbody childBody = child.GetComponent<Rigidbody>();

                    childBody.AddForce(NormalizedCollisionDir(other, child.transform, 5), ForceMode.Impulse);
                }
            }
            StartCoroutine("ShowPowerupText");
		}
	}

    IEnumerator ShowPowerupText() {
        GameObject powerUpLabel = Instantiate(powerUpText, this.transform.position, Quaternion.identity) as GameObject;
        powerUpLabel.layer = gameObject.layer;
        powerUpLabel.transform.position = this.transform.position;
        TextMesh textMesh = powerUpLabel.GetComponent<TextMesh>();
        int fontSize = textMesh.fontSize;

        switch (powerUpEvent) {
            case PowerUpEvent.GlitterBomb:
                textMesh.text = "VIRUS FRENZY";
                textMesh.color = Color.magenta;
                break;
            case PowerUpEvent.FrozenTime:
                textMesh.text = "FROZEN TIME";
                textMesh.color = Color.cyan;
                break;
            case PowerUpEvent.DoublePoints:
                textMesh.text = "DOUBLE POINTS";
                textMesh.color = Color.yellow;
                break;
        }

        // The font grows over 20 steps from fontSize to fontSize+19, then shrinks from fontSize+20
        // to fontSize+1, with 0.01 seconds between steps. For example, base 50 runs 50..69 and
        // then 70..51.
        for (byte i = 0; i < FONT_ZOOM_AMT; ++i) {
            yield return new WaitForSeconds(0.01f);
            textMesh.fontSize = fontSize + i;
        }

        for (byte i = FONT_ZOOM_AMT; i > 0; --i) {
            yield return new WaitForSeconds(0.01f);
            textMesh.fontSize = fontSize + i;
        }

        yield return new WaitForSeconds(0.04f);

        Destroy(powerUpLabel);
        // The power-up is removed only after the label animation ends; the derezzed copy is not
        // destroyed here.
        Destroy(this.gameObject);
    }
}
