/*
 * Switches this object's Animator between an idle and an expose state, using hashed state names
 * cached in _Start.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
public class Icon : MonoBehaviour {
	
	private class Animals
	{
		public int iconIdle;
		public int iconExpose;
	}
	
	private Animator animator;
	
	private readonly Animals animals = new Animals();

	// Use this for initialization
	void Start () {
		_Start();
	}
	
//	###################
//	#### Methods ######
//	###################

	public void goIdle()
	{
		_goIdle();
	}
	
	public void goExpose()
	{
		_goExpose();
	}
		
//	###################
//	#### Intern #######
//	###################	
	

	
	
	private void _Start()
	{
		animator = GetComponent<Animator>();	
		
		animals.iconIdle = Animator.StringToHash("IconAnimationIdle");
		animals.iconExpose = Animator.StringToHash("IconAnimationExpose");

		// Both go methods use the Animator and hashes set here, so they must not run before Start.
		animator.Play(animals.iconIdle);		
	}

	
	private void _goIdle()
	{
		animator.StopPlayback();
		// Layer 0 at normalized time 0.0 restarts the state from its beginning even if it is
		// already playing.
		animator.Play(animals.iconIdle,0, 0.0f);		
	}

	private void _goExpose()
	{
		animator.StopPlayback();
		animator.Play(animals.iconExpose,0, 0.0f);		
	}
	
}
}
