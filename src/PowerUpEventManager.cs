/*
 * Turns the three power-up events into PowerUpManager coroutines that run on this component.
 * Listeners are added in OnEnable and removed in OnDisable using the same method references, so
 * each registration is matched. The main camera's MotionBlur is looked up on enable and passed to
 * the frozen-time coroutine along with spawnerObject.
 */
using UnityStandardAssets.ImageEffects;
using UnityEngine;

public class PowerUpEventManager : MonoBehaviour {
    private const float SLOW_MOTION_SCALE = 0.5f;

    private UnityEngine.Events.UnityAction someListener;
    public GameObject spawnerObject;
    private GameObject[] spawners;
    private GameObject camObj;
    private MotionBlur motionBlur;

    void OnEnable() {
        // Needs a camera tagged MainCamera when this is enabled; otherwise Camera.main is null and
        // this line throws.
        camObj = Camera.main.gameObject;
        motionBlur = camObj.GetComponent<MotionBlur>();

        EventManager.StartListening("GlitterBomb", activateSpawnersCallback);
        EventManager.StartListening("FrozenTime", frozenTimeCallback);
        EventManager.StartListening("DoublePoints", doublePointsCallback);
    }

    void OnDisable() {
        EventManager.StopListening("GlitterBomb", activateSpawnersCallback);
        EventManager.StopListening("FrozenTime", frozenTimeCallback);
        EventManager.StopListening("DoublePoints", doublePointsCallback);
    }

    void activateSpawnersCallback() {
        StartCoroutine(PowerUpManager.activateSpawners(spawnerObject));
    }

    void frozenTimeCallback() {
        StartCoroutine(PowerUpManager.frozenTime(motionBlur, spawnerObject));
    }

    void doublePointsCallback() {
        StartCoroutine(PowerUpManager.doublePoints());
    }
}
