/*
 * Throws batches of target clones with random position, rotation, force and spin. Start and
 * OnEnable pick a random start time and duration. Update fires a volley once the next volley time
 * has passed and the window is still open. Volleys repeat every volleyRepeatRate seconds, or fire
 * just once when that rate is 0. Each volley clones the target volleyCount times and gives every
 * clone the spawner's layer.
 */
using UnityEngine;

public class TargetSpawner : MonoBehaviour
{
  [SerializeField]
  private GameObject target;

  // Tweakable Properties in the editor
  private Vector3 throwForce;
  public bool forceGravity = false;
  public bool forceRepeatForever = false;
  public int volleyCount;
  /// <summary>
  /// Counts calls to SpawnTarget, not individual targets.
  /// </summary>
  private int volleysSpawned; // track how many times this volley has spawned
  [HideInInspector]
  public float volleyStartTime;
  private float volleyEndTime;
  [MinMaxSlider(0, 60)]
  public Vector2 volleyStartRange = new Vector2();
  [MinMaxSlider(0, 120)]
  public Vector2 volleyDuration = new Vector2();
  [Range(0, 10)]
  public float volleyRepeatRate = 0; // if 0, spawn only once. otherwise, repeat once every x seconds, where x is this value
  /// <summary>
  /// Game time after which the next volley may fire.
  /// </summary>
  private float nextVolley;
  [MinMaxSlider(-180, 180)]
  public Vector2 startRotateX = new Vector2();
  [MinMaxSlider(-180, 180)]
  public Vector2 startRotateY = new Vector2();
  [MinMaxSlider(-180, 180)]
  public Vector2 startRotateZ = new Vector2();
  [MinMaxSlider(-20, 20)]
  public Vector2 startXPosRange = new Vector2();
  [MinMaxSlider(-15, 15)]
  public Vector2 startYPosRange = new Vector2();
  [MinMaxSlider(-5, 20)]
  public Vector2 startZPosRange = new Vector2();
  [MinMaxSlider(-20, 20)]
  public Vector2 velocityXRange = new Vector2();
  [MinMaxSlider(-10, 10)]
  public Vector2 velocityYRange = new Vector2();
  [MinMaxSlider(-5, 20)]
  public Vector2 velocityZRange = new Vector2();
  [MinMaxSlider(-20, 20)]
  public Vector2 impulseXRange = new Vector2();
  [MinMaxSlider(-10, 10)]
  public Vector2 impulseYRange = new Vector2();
  [MinMaxSlider(-5, 20)]
  public Vector2 impulseZRange = new Vector2();
  [MinMaxSlider(-20, 20)]
  public Vector2 torqueUpRange = new Vector2();
  [MinMaxSlider(-10, 10)]
  public Vector2 torqueRightRange = new Vector2();

  void Start() {
    SetStartEndTimes();
    // The first volley waits until the random start time.
    nextVolley = volleyStartTime;
  }

	void OnEnable() {
		// OnEnable runs before Start, so on first activation the window is drawn twice, and
		// nextVolley is taken from Start's draw.
		SetStartEndTimes();
	}
	
  void Update() {
    // Zero repeat rate should mean spawn once and once only
    if (volleyRepeatRate == 0 && volleysSpawned > 0) { return; }

    // Example: a start of 3 s, a duration of 7 s and a rate of 1 fire volleys at about 3, 4, 5 and
    // so on until game time 10, unless forceRepeatForever keeps them going.
    if (Time.time > nextVolley && StillGoing()) {
      SpawnTarget();
      nextVolley = Time.time + volleyRepeatRate;
      volleysSpawned++;
    }
  }

  // Sets the start and end time of the targets
  void SetStartEndTimes() {
    // Each value is drawn with Random.Range between range.x and range.y.
    volleyStartTime = Time.time + RandomFloatFromVector2(volleyStartRange);
    volleyEndTime = volleyStartTime + RandomFloatFromVector2(volleyDuration);
  }

  // Bool that determines if any more targets will be spawned
  bool StillGoing() {
    return Time.time < volleyEndTime || forceRepeatForever;
  }

  // When targets spawn, they create a compound force of data to use when flinging the item off of the spawner
  void SpawnTarget() {
    for (int i = 0; i < volleyCount; i++) {
      float startX = RandomFloatFromVector2(startXPosRange);
      float startY = RandomFloatFromVector2(startYPosRange);
      float startZ = RandomFloatFromVector2(startZPosRange);
      float torqueUp = RandomFloatFromVector2(torqueUpRange);
      float torqueRight = RandomFloatFromVector2(torqueRightRange);
      Vector3 rotation = new Vector3(RandomFloatFromVector2(startRotateX), RandomFloatFromVector2(startRotateY), RandomFloatFromVector2(startRotateZ));

      // The position is in world coordinates, not relative to the spawner.
      GameObject go = Instantiate(target, new Vector3(startX, startY, startZ), Quaternion.Euler(rotation)) as GameObject;
      // Initialize the clone with the necessary data
      go.layer = gameObject.layer;
      // The layer is copied only to children and grandchildren, not to deeper levels.
      foreach (Transform child in go.transform) {
        child.gameObject.layer = gameObject.layer;
        foreach (Transform grandchild in child.transform) {
          grandchild.gameObject.layer = gameObject.layer;
        }
      }

      // The clone must have a Rigidbody, because the result is used without a check.
      Rigidbody body = go.GetComponent<Rigidbody>();
      if (forceGravity) { body.useGravity = true; }
      // The impulse is divided by the body's mass, while VelocityChange ignores mass, so on
      // heavier targets only the impulse part is weaker.
      body.AddForce(RandomVector3(impulseXRange, impulseYRange, impulseZRange), ForceMode.Impulse);
      body.AddForce(RandomVector3(velocityXRange, velocityYRange, velocityZRange), ForceMode.VelocityChange);
      // The torques use the spawner's up and right axes, not the clone's.
      body.AddTorque(transform.up * torqueUp);
      body.AddTorque(transform.right * torqueRight);
    }
  }

  float RandomFloatFromVector2(Vector2 range) {
    return Random.Range(range.x, range.y);
  }

  Vector3 RandomVector3(Vector2 xRange, Vector2 yRange, Vector2 zRange) {
    return new Vector3(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y), Random.Range(zRange.x, zRange.y));
  }

  float ConstrainFromWithTo(float from, float to) { 
    // Returns the smaller of the two values; for example, (5,2) gives 2.
    from = from > to ? to : from;
    return from; 
  }
  Vector3 ConstrainFromWithTo(Vector3 from, Vector3 to) {
    // Works per component; for example, (1,5,3) with (2,2,2) gives (1,2,2).
    from.x = from.x > to.x ? to.x : from.x;
    from.y = from.y > to.y ? to.y : from.y;
    from.z = from.z > to.z ? to.z : from.z;
    return from;
  }
}
