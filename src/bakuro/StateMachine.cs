using UnityEngine;
using System;
using System.Collections.Generic;

namespace norletia.unity.bakuro {
	/**
	 * State machine for the Game.
	 * 
	 * Based on the http://docs.unity3d.com/Documentation/ScriptReference/Animator.StringToHash.html
	 */
	public class StateMachine {
		/**
		 * Undefined parameter.
		 */
		public const int PARAMETER_UNDEFINED = -1;

		/**
		 * Special indeterminat state in last layer.
		 */
		public const int STATE_INDETERMINATE = 0;

		/**
		 * Undefined state.
		 */
		public const int STATE_UNDEFINED = -1;

		/// <summary>
		/// Follows one Animator layer by state-name hash and tells the handler whenever the
		/// reported state changes.
		/// </summary>
		private readonly StateChangeHandler handler;

		private readonly Animator animator;

		private readonly int layer;

		/**
		 * Parameter hash to name map.
		 */
		private readonly Dictionary<int, string> parametermap = new Dictionary<int, string>();

		/**
		 * State hash to name map.
		 */
		private readonly Dictionary<int, string> statemap = new Dictionary<int, string>();

		/**
		 * Track states (current and previous).
		 */
		private readonly State state = new State();

		private bool debug;

		/**
		 * A tick is used to throttle this machine so it doesn't flood the Unity
		 * console with state triggering.
		 */
		private float tick;

		/**
		 * Default constructor, defaults to first layer.
		 */
		public StateMachine(Animator animator, StateChangeHandler handler) : this(animator, handler, 0) {
		}

		/**
		 * Constructor.
		 */
		public StateMachine(Animator animator, StateChangeHandler handler, int layer) {
			// Both animator and handler are required; a null throws ArgumentException.
			if (animator == null || handler == null) {
				throw new ArgumentException();
			}

			// -- final
			this.animator = animator;
			this.handler = handler;
			this.layer = layer;
		}

		/**
		 * Register a parameter for the set of states for this machine.
		 */
		public int registerParameter(string name) {
			return _registerParameter(name);
		}

		/**
		 * Register a state in the set of states for this machine.
		 */
		public int registerState(string name) {
			return _registerState(name);
		}

		public void update() {
			_update();
		}

		/**
		 * Return <code>true</code> if current state matches parameter render
		 * state.
		 */
		public bool isState(int state) {
			return _isState(state);
		}

		/**
		 * Triggers a state change.
		 */
		public void trigger(int trigger) {
			_trigger(trigger);
		}

		private int _registerParameter(string name) {
			int rv = PARAMETER_UNDEFINED;
			// A null name registers nothing and returns -1.
			if (name != null) {
				rv = Animator.StringToHash(name);
				// Keys are Animator.StringToHash values. Registering the same name twice throws,
				// because Dictionary.Add rejects duplicate keys.
				parametermap.Add(rv, name);
			}
			return rv;
		}

		private int _registerState(string name) {
			int rv = PARAMETER_UNDEFINED;
			if (name != null) {
				rv = Animator.StringToHash(name);
				statemap.Add(rv, name);
			}
			return rv;
		}

		private void _update() {
            // Polled at most every 0.25 s once settled. During a transition the tick is not
            // advanced, so every call checks again.
            if (Time.time < tick) {
				return;
			}

			// need a transition to complete so the state info can be updated correctly 
			if (animator.IsInTransition(layer)) {
				return; 
			}

            AnimatorStateInfo stateinfo = animator.GetCurrentAnimatorStateInfo(layer);
            int currentstate = stateinfo.nameHash;

			// The comparison is against previous, not current. After a trigger, the state held
			// before it is not reported again even while current is indeterminate.
			if (!state.isPrevious(currentstate)) {
				if (debug) {
                    Debug.Log(Time.time + " STATECHANGE[" + getState(state.previous) + "] -> " + getState(currentstate));
				}

				// Both are set to the new state, so the next change is measured from here.
				state.previous = currentstate;
				state.current = currentstate;

				// The handler runs synchronously inside update.
				handler.onStateChange(state.current);
			}

			tick = Time.time + 0.25F;
		}

		private bool _isState(int s) {
			if (debug) {
				Debug.Log(Time.time + " IS-STATE[" + getState(state.current) + "] " + (state.isCurrent(s) ? "== " : "!= ") + getState(s));
			}

			return state.isCurrent(s);
		}

		private void _trigger(int trigger) {
			state.previous = state.current;
			// isState returns false for every registered state until update sees the animator
			// reach a state different from the one held before the trigger.
			state.current = STATE_INDETERMINATE;

			if (debug) {
				Debug.Log(Time.time + " TRIGGER[" + getState(state.previous) + "] : " + getParameter(trigger));
			}

			animator.SetTrigger(trigger);
		}

		/**
		 * Returns parameter name rendering, binds to numeric value.
		 */
		private string getParameter(int p) {
			// Unregistered hashes render as their number in debug output.
			string rv = null;
			parametermap.TryGetValue(p, out rv);
			if (rv == null || rv.Length == 0) {
				rv = "" + p;
			}

			return rv;
		}

		/**
		 * Returns state name rendering, binds to numeric value.
		 */
		private string getState(int s) {
			string rv = null;
			statemap.TryGetValue(s, out rv);
			if (rv == null || rv.Length == 0) {
				rv = "" + s;
			}
			return rv;
		}

		private class State {
			public int current;

			public int previous;

			public State() : base() {
			}

			public bool isCurrent(int state) {
				return (state == current);
			}

			public bool isPrevious(int state) {
				return (state == previous);
			}
		}

		public interface StateChangeHandler {
			void onStateChange(int state);
		}
	}
}
