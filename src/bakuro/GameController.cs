/*
 * Drives the game's flow through a StateMachine built on this object's Animator, and forwards each
 * state entry to the matching handler on Game.instance. _Awake registers eleven trigger parameters
 * and eleven layer-qualified state paths, storing the ids the StateMachine returns in the Triggers
 * and States holders. Other code asks for a transition by calling a requestStateChange method,
 * which fires the matching trigger; _Update advances the StateMachine each frame, and state
 * changes arrive through onStateChange, the handler this object was registered as. Because the ids
 * exist only after _Awake, no request method may be called before this component has awoken.
 */
using UnityEngine;

namespace norletia.unity.bakuro
{
public class GameController : MonoBehaviour, StateMachine.StateChangeHandler
{
	public static GameController instance;
	
	private StateMachine statemachine;
	
	/// <summary>
	/// Holds the parameter ids returned by registerParameter; the fields are only valid after
	/// _Awake.
	/// </summary>
	private class Triggers
	{
		public int idle;
		public int fetchStatus;
		public int fetchPuzzle;
		public int fetchSubject;
		public int acquirePack;
		public int configure;	
		public int prepare;
		public int play;	
		public int match;
		public int wildcard;
		public int gameover;
	}
	
	/// <summary>
	/// Holds the state ids returned by registerState, compared against the id passed to
	/// onStateChange.
	/// </summary>
	private class States
	{
		public int idle;
		public int fetchStatus;
		public int fetchPuzzle;
		public int fetchSubject;
		public int acquirePack;
		public int configure;	
		public int prepare;
		public int play;	
		public int match;
		public int wildcard;
		public int gameover;
	}
	
	private readonly Triggers triggers = new Triggers();	
	
	private readonly States states = new States();

	
	public GameController()
	{
		instance = this;
	}
	
	
	// Use this for initialization
	void Awake () {
		_Awake();
	}
	
	// Update is called once per frame
	void Update () {
		_Update();
	}
	
//	###################
//	#### Interfaces ###
//	###################	
	
	public void onStateChange(int state)
	{
		// Entry point of the StateChangeHandler interface; this object is passed as the handler
		// when the StateMachine is built in _Awake.
		_onStateChange(state);
	}	

//	###################
//	#### Methods ######
//	###################

	public void requestStateChangeIdle()
	{
		// Each request method only passes its trigger id to the StateMachine; the Game handlers
		// run only from onStateChange.
		statemachine.trigger(triggers.idle);
	}
	
	public void requestStateChangeConfigure()
	{
		statemachine.trigger(triggers.configure);
	}
	
	public void requestStateChangeFetchStatus()
	{
		statemachine.trigger(triggers.fetchStatus);
	}
	
	public void requestStateChangeFetchPuzzle()
	{
		statemachine.trigger(triggers.fetchPuzzle);
	}
	
	public void requestStateChangeFetchSubject()
	{
		statemachine.trigger(triggers.fetchSubject);
	}
	
	public void requestStateChangeAcquirePack()
	{
		statemachine.trigger(triggers.acquirePack);
	}
	
	public void requestStateChangePrepare()
	{
		statemachine.trigger(triggers.prepare);
	}
	
	public void requestStateChangePlay()
	{
		statemachine.trigger(triggers.play);
	}
	
	public void requestStateChangeMatch()
	{
		statemachine.trigger(triggers.match);
	}
	
	public void requestStateChangeWildcard()
	{
		statemachine.trigger(triggers.wildcard);
	}
	
	public void requestStateChangeGameOver()
	{
		statemachine.trigger(triggers.gameover);
	}

//	###################
//	#### Intern #######
//	###################

	
	private void _Awake()
	{
		// The Animator on the same GameObject backs the StateMachine, so this component needs one
		// alongside it.
		Animator animator = GetComponent<Animator>();
		
		
		statemachine = new StateMachine(animator, this);
		
		// Each returned id is stored so the request methods can fire the trigger by id rather than
		// by name.
		triggers.idle = statemachine.registerParameter("idle");
		triggers.configure = statemachine.registerParameter("configure");
		triggers.fetchStatus = statemachine.registerParameter("fetchStatus");
		triggers.fetchPuzzle = statemachine.registerParameter("fetchPuzzle");
		triggers.fetchSubject = statemachine.registerParameter("fetchSubject");
		triggers.acquirePack = statemachine.registerParameter("acquirePack");
		triggers.prepare = statemachine.registerParameter("prepare");
		triggers.play = statemachine.registerParameter("play");
		triggers.match = statemachine.registerParameter("match");		
		triggers.wildcard = statemachine.registerParameter("wildcard");
		triggers.gameover = statemachine.registerParameter("gameover");
		
		// States are registered by layer-qualified path, "Base Layer." plus the state name, and
		// each returned id is what _onStateChange compares against.
		states.idle = statemachine.registerState("Base Layer.GameControllerIdle");
		states.configure = statemachine.registerState("Base Layer.GameControllerConfigure");
		states.fetchStatus = statemachine.registerState("Base Layer.GameControllerFetchStatus");
		states.fetchPuzzle = statemachine.registerState("Base Layer.GameControllerFetchPuzzle");
		states.fetchSubject = statemachine.registerState("Base Layer.GameControllerFetchSubject");
		states.acquirePack = statemachine.registerState("Base Layer.GameControllerAcquirePack");
		states.prepare = statemachine.registerState("Base Layer.GameControllerPrepare");
		states.play = statemachine.registerState("Base Layer.GameControllerPlay");
		states.match = statemachine.registerState("Base Layer.GameControllerMatch");
		states.wildcard = statemachine.registerState("Base Layer.GameControllerWildcard");
		states.gameover = statemachine.registerState("Base Layer.GameControllerGameOver");
	}
	
	private void _Update()
	{
		// Called once per frame through Update, so the StateMachine is advanced at frame rate.
		statemachine.update();
	}
	

	
	private void _onStateChange(int state)
	{


		// Compares the reported id against each registered state in turn; an id that matches none
		// triggers no Game handler.
		if (state == states.idle){
		
			Game.instance.onGameControllerStateIdle();
		}
		
		else if (state == states.fetchStatus){
		
			Game.instance.onGameControllerStateFetchStatus();
		}
	

		
		else if (state == states.configure){
			Game.instance.onGameControllerStateConfigure();
		}
		
		else if (state == states.fetchPuzzle){
			Game.instance.onGameControllerStateFetchPuzzle();
		}
		
		else if (state == states.fetchSubject){
			Game.instance.onGameControllerStateFetchSubject();
		}
		
		else if (state == states.acquirePack) {
			Game.instance.onGameControllerStateAcquirePack();
		}
		else if (state == states.prepare){
			Game.instance.onGameControllerStatePrepare();
		}
		
		else if (state == states.play){
			Game.instance.onGameControllerStatePlay();
		}
		
		else if (state == states.match){
			Game.instance.onGameControllerStateMatch();
		}
		else if (state == states.wildcard){
			Game.instance.onGameControllerStateWildcard();
		}
		
		else if (state == states.gameover){
			Game.instance.onGameControllerStateGameOver();
		}


	}

}
}
