/*
 * Alternates a neuron animation with spark effects. After each pause, a coin flip either restarts
 * the Animator and plays the first spark clip, or plays the second spark clip and restarts the
 * Animator 0.25 seconds later; in both cases the spark is hidden after one second.
 */
using UnityEngine;
using System.Collections.Generic;

namespace norletia.unity.bakuro
{
public class HomeNeuronAnim : MonoBehaviour {
	
	public GameObject spark = null;
	private Animation sparkAnim;	
	
	private float delaytime = 0;
	private float delaytimer = -1;
	
	private Animator animator;
	
	private readonly List<AnimationState> sparkStates = new List<AnimationState>();
	
	
	// Use this for initialization
	void Start () {
		_Start();
	}
	
	// Update is called once per frame
	void Update () {
		_Update();
	}
	
	public void NeuronAnimFinish()
	{
		_animFinish();
	}
	
	private void _Start()
	{
		animator = GetComponent<Animator>();	
		
		if (spark != null)
		{
			sparkAnim = spark.GetComponent<Animation>();
			// sparkOut plays index 0 and sparkIn index 1, so at least two clips are needed for
			// either to run.
			foreach (AnimationState state in sparkAnim)
			{
				sparkStates.Add(state);
			}			
		}
	}
	private void _Update()
	{
		
		if (!animator.enabled && (Time.time - delaytimer) > delaytime)
		{
			if (Random.Range(0.0f, 1.0f) > 0.50f)
			{
				animator.enabled = true;
				sparkOut();
			}
			else
			{
				// sparkIn sets a 3-second delay itself, so this branch is not retried on the next
				// frame; with fewer than two clips it returns early and the coin is flipped again
				// each frame.
				sparkIn ();
			}
		}
		
	}
	
	private void _animFinish()
	{
		
		animator.enabled = false;
		
		delaytime =  Random.Range(0.0f, 3.0f);
		delaytimer = Time.time;		
	}
	
	private void sparkOut()
	{
		if (sparkStates.Count < 2)
			return;
		
		spark.SetActive(true);
		sparkAnim.Play(sparkStates[0].clip.name);
		Invoke ("sparkOff", 1.0f);
	}
	
	private void sparkIn()
	{
		if (sparkStates.Count < 2)
			return;
		
		delaytime = 3.0f;
		delaytimer = Time.time;		
		
		spark.SetActive(true);
		sparkAnim.Play(sparkStates[1].clip.name);
		Invoke ("sparkReceive", 0.25f);
		Invoke ("sparkOff", 1.0f);
	}
	
	private void sparkReceive()
	{
		animator.enabled = true;
	}
	
	private void sparkOff()
	{
		if (spark != null)
			spark.SetActive(false);
	}
}
}
