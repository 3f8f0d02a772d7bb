/*
 * Replays this object's animation after a random pause: animFinish disables the Animator and
 * _Update re-enables it 0 to 3 seconds later.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
public class HomeAnimButton : MonoBehaviour {

	private float delaytime = 0;
	/// <summary>
	/// Starting at -1 with a zero delay, the check in _Update passes at once if the Animator begins
	/// disabled.
	/// </summary>
	private float delaytimer = -1;

	private Animator animator;

	// Use this for initialization
	void Start () {
		_Start();
	}
	
	// Update is called once per frame
	void Update () {
		_Update();
	}
	
	public void animFinish()
	{
		_animFinish();
	}


	
	private void _Start()
	{
		animator = GetComponent<Animator>();	
	}
	
	private void _Update()
	{


		if (!animator.enabled && (Time.time - delaytimer) > delaytime)
		{
			animator.enabled = true;
		}

	}
	
	private void _animFinish()
	{
		
		animator.enabled = false;
		
		delaytime =  Random.Range(0.0f, 3.0f);
		delaytimer = Time.time;		
	}
	
	
}
}
