/*
 * Advances the particle system by real elapsed time each frame, so it animates regardless of
 * timeScale; enabling restarts it from zero.
 */
using UnityEngine;

public class ParticleAnimator : MonoBehaviour
{
	void Awake(){
		particle = GetComponent<ParticleSystem>();
	}
	// Use this for initialization
	void Start () 
	{
		lastTime = Time.realtimeSinceStartup;
	}

	void OnEnable()
	{
		particle.Simulate(0,true,true);
		lastTime = Time.realtimeSinceStartup;
		print("enable");
	}

	float lastTime;
	ParticleSystem particle;
	// Update is called once per frame
	void Update () {

		float delta = Time.realtimeSinceStartup - lastTime;
		particle.Simulate(delta,true,false);
		lastTime = Time.realtimeSinceStartup;
	}
}
