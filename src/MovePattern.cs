/*
 * Steers a Rigidbody2D along a queue of waypoints, toward the player or the nearest enemy, or in a
 * straight line. Start sets the first direction, and when there are no waypoints and no turning it
 * hands motion to a fixed physics velocity. Each Update eases speed toward targetSpeed and turns
 * direction toward the wanted point at a limited rate. It drops the front waypoint when it is
 * reached or its duration runs out, taking that waypoint's shoot and wait values. ObjectPool keeps
 * spare copies of prefabs keyed by name under an inactive holder, and hands them out or takes them
 * back through static calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovePattern : MonoBehaviour
{
	private float startSpeed;
	public float speed;
	public float targetSpeed;
	public float accelerationSpeed;
	public float rotateSpeed;
	public bool initDirectTarget;
	public float directionOffset;
	[HideInInspector] public Vector3 targetOffset;
	public bool rotateSpeedTargetDependent;
	/// <summary>
	/// Starts infinite, so the first waypoint advances only by distance; each later waypoint loads
	/// its own duration when it becomes the front.
	/// </summary>
	private float duration = Mathf.Infinity;

	public List<TargetMovement> targets = new List<TargetMovement>();

	public Rigidbody2D rb;
	public Vector2 direction;
	private float wait;
	public bool cobaDone;
	[SerializeField] private Alliance thisAlliance;
	[SerializeField] private bool rotateToDirection;
	private EnemyController closestEnemy;
	[HideInInspector] public float late;
	bool shoot;
	private BulletSpawner bulletSpawner;
	void Awake(){
		bulletSpawner = GetComponent <BulletSpawner>();
	}

	// Use this for initialization
	void Start ()
	{
		startSpeed = speed;
		// Moves the object ahead along its starting direction by the time in late; for example,
		// speed 5 and late 0.1 move it 0.5 units.
		transform.Translate((Vector3)direction * speed * late, Space.World);
		if(initDirectTarget){
			if(targets.Count>0){
				speed = targets[0].speed;
				direction = (Vector2)targets[0].transform.position-(Vector2)transform.position;
				// Turns the aim by directionOffset degrees per unit of distance, so farther
				// targets get a larger offset; for example, offset 2 at distance 5 turns it 10
				// degrees.
				direction = Quaternion.AngleAxis(directionOffset*direction.magnitude,Vector3.forward) * direction;
			} else {
				direction = (Vector2)PlayerController.instance.transform.position-(Vector2)transform.position;
				direction = Quaternion.AngleAxis(directionOffset*direction.magnitude,Vector3.forward) * direction;
			}
		} else if(direction==Vector2.zero){
			direction = Vector2.up;
		}
		if(rotateSpeedTargetDependent){
			// Reads targets[0] without a count check, so this mode needs at least one waypoint;
			// the rate is three quarters of speed over distance, times the angle from up over 60,
			// times 5.25.
			rotateSpeed = ((speed/4f)*3f)/Vector2.Distance((Vector2)transform.position,(Vector2)targets[0].transform.position) * Vector2.Angle(Vector2.up,(Vector2)targets[0].transform.position - (Vector2)transform.position)/60 * 5.25f;
		}
		if(targets.Count==0){
			if(thisAlliance==Alliance.player){
				StartCoroutine(CheckClosestEnemy());
			}
			// With no waypoints and no turning, velocity is set once here; Update then disables
			// the component once speed has settled.
			if(rotateSpeed==0){
				rb.isKinematic = false;
				rb.velocity = direction.normalized * speed;
			}
		}
		// Without acceleration, speed is held, and matching targetSpeed lets the straight-line
		// branch in Update stop at once.
		if(accelerationSpeed<=0){
			targetSpeed = speed;
		}
	}

	/// <summary>
	/// Scans EnemyController.allEnemies a single time and keeps the nearest entry; the wait at the
	/// end comes after the scan, so the choice is not refreshed.
	/// </summary>
	IEnumerator CheckClosestEnemy()
	{
		for (int i = 0; i < EnemyController.allEnemies.Count; i++)
		{
			if (closestEnemy == null)
				closestEnemy = EnemyController.allEnemies[i];
			else if (EnemyController.allEnemies[i]!=null && Vector3.Distance(closestEnemy.transform.position, transform.position) > Vector3.Distance(EnemyController.allEnemies[i].transform.position, transform.position))
				closestEnemy = EnemyController.allEnemies[i];
		}
		yield return new WaitForSeconds(1f);
	}

	// Update is called once per frame
	void Update ()
	{
		if (rotateToDirection)
			transform.LookAt(transform.position + new Vector3(0, 0, 1), direction);

		float rSpeed = rotateSpeed;
		// The default wanted direction is the object's own facing, so the turn step below has no
		// effect unless a target replaces it.
		Vector2 wantedDirection = transform.up;
		if(targets.Count>0){
			if(targets[0].speed>0){
				targetSpeed = targets[0].speed;
			}
			if(targets[0].ignoreSpeed){
				targetSpeed = startSpeed;
			}
			if(rotateSpeedTargetDependent){
				rSpeed = rotateSpeed;
			}else if(targets[0].rotateSpeed>0){
				rSpeed = targets[0].rotateSpeed;
			}else {
				// Infinity selects snap mode below, where velocity points straight at the waypoint
				// instead of following the turned direction.
				rSpeed = Mathf.Infinity;
			}
			// Left unnormalized because its length serves as the remaining distance in the snap
			// check.
			wantedDirection = (Vector2)targets[0].transform.position+(Vector2)targetOffset - (Vector2)transform.position;
			wait -= Time.deltaTime;
			duration -= Time.deltaTime;
			// Shooting waits until the pause set by the previous waypoint has expired.
			if(shoot && wait<=0){
				if(bulletSpawner){
					bulletSpawner.StartShooting();
				}
				shoot = false;
			}
		}else if(rotateSpeed!=0){
			List<Vector2> possibleTargets = new List<Vector2>();
			if(thisAlliance!=Alliance.player){
				possibleTargets.Add(PlayerController.instance.transform.position);
			}else if(closestEnemy!=null){
				possibleTargets.Add(closestEnemy.transform.position);
			}

			if(possibleTargets.Count>0){
				wantedDirection = possibleTargets[0] - (Vector2)transform.position;
			}
		}else if(targetSpeed==speed || accelerationSpeed<=0){
			rb.velocity = direction.normalized*speed;
			cobaDone = true;
			enabled = false;
			return;
		}

		if(accelerationSpeed>0){
			speed = Mathf.MoveTowards(speed,targetSpeed,Time.deltaTime*accelerationSpeed);
		}
		if(wait<=0){
			Vector2 dir = direction;
			// A max magnitude delta of 0 makes this turn only, at rSpeed/2 radians per second; a
			// NaN result is replaced by the previous direction.
			direction = Vector3.RotateTowards(direction, wantedDirection, Time.deltaTime*rSpeed/2, 0);
			if(float.IsNaN(direction.x)){
				direction = dir;
			}
			if (rSpeed == Mathf.Infinity)
			{
				// If the waypoint is within one frame of travel plus 10%, the body jumps onto it
				// and stops; for example, speed 6 at 60 fps gives 0.11 units.
				if(wantedDirection.magnitude<speed*Time.deltaTime*1.1f){
					rb.position = rb.position + wantedDirection;
					rb.velocity = Vector2.zero;
				}else{
					rb.velocity = wantedDirection.normalized * speed;
				}
			} else
			{
				rb.velocity = direction.normalized * speed;
			}
		}else{
			rb.velocity = Vector2.zero;
		}

		if (targets.Count > 0){
			// A waypoint counts as reached within 0.06 units or when its time runs out; its shoot
			// and wait apply before the next one's duration loads.
			if (Vector2.Distance((Vector2)targets[0].transform.position+(Vector2)targetOffset, transform.position) <= 0.06f || duration<=0)
			{
				shoot = targets[0].shoot;
				wait = targets[0].wait;
				targets.RemoveAt(0);
				if(targets.Count>0){
					duration = targets[0].duration;
				}
			}
		}
	}
    void OnValidate()
    {
		// Walks backward so removing an entry does not skip the one after it.
		for (int i = targets.Count-1; i >= 0; i--)
		{
			if(targets[i]==null){
				targets.RemoveAt(i);
			}
		}
    }

}
[System.Serializable]
public class PoolAble
{
	public GameObject theObject;
	public int startCount;
}
public class ObjectPool : MonoBehaviour 
{
	public List<PoolAble> inputPool;
	/// <summary>
	/// Spare instances per prefab name; an empty list makes Instantiates fall back to a real
	/// Instantiate.
	/// </summary>
	private Dictionary<string,List<GameObject>> poolAbles;
	public static ObjectPool instance;
	private GameObject pooledObjects;

	// Use this for initialization
	void Awake () 
	{
		instance = this;
		// The inactive holder hides every parked object without changing the object's own active
		// flag.
		pooledObjects = new GameObject("Pooled Objects");
		pooledObjects.SetActive(false);
		poolAbles = new Dictionary<string, List<GameObject>>();
		for (int j = 0; j < inputPool.Count; j++)
		{
			// Keyed by prefab name, so two inputs with the same name make Dictionary.Add throw.
			poolAbles.Add(inputPool[j].theObject.name,new List<GameObject>());
			for (int i = 0; i < inputPool[j].startCount; i++)
			{
				GameObject obj = Instantiate(inputPool[j].theObject);
				poolAbles[inputPool[j].theObject.name].Add(obj);
				obj.transform.SetParent(pooledObjects.transform);
			}
		}

	} 

	public static GameObject Instantiates(GameObject obj,Vector3 position,Quaternion rotation){
		if(!instance.poolAbles.ContainsKey(obj.name)||instance.poolAbles[obj.name].Count<1){
			return Instantiate(obj,position,rotation);
		}
		GameObject returned = instance.poolAbles[obj.name][0];
		instance.poolAbles[obj.name].RemoveAt(0);
		returned.transform.SetParent(null);
		returned.SetActive(true);
		returned.transform.position = position;
		returned.transform.rotation = rotation;
		return returned;
	}
	public static void Destroys(GameObject obj){
		obj.transform.SetParent(instance.pooledObjects.transform);
		// Copies get "(Clone)" added to their name, so removing it maps them back to their prefab
		// key; objects with no key are destroyed.
		string name = obj.name.Replace("(Clone)",string.Empty);
		if(instance.poolAbles.ContainsKey(name)){
			instance.poolAbles[name].Add(obj);
		}else{
			Destroy(obj);
		}
	}

	// Update is called once per frame
	void Update () 
	{

	}
}
