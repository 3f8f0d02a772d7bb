/*
 * Central event dispatch. Each fire method broadcasts a named message through the scene object's
 * hierarchy to every component that defines a method of that name, such as Block.onEventConfigure,
 * Board.onEventSpin360 or Display.onEventDisplaySubject. DontRequireReceiver means no error is
 * raised when nothing handles a message.
 */
using UnityEngine;

namespace norletia.unity.bakuro {
public class EventBus : MonoBehaviour
{
	public static EventBus instance;
	public GameObject scene;

    public EventBus () {
		// instance is set in the constructor rather than Awake, so it points at the most recently
		// constructed EventBus.
		instance = this;
	}

	public void fireOnEventConfigure () { scene.BroadcastMessage("onEventConfigure", null, SendMessageOptions.DontRequireReceiver); }
    public void fireOnEventDisplaySubject () { scene.BroadcastMessage("onEventDisplaySubject", null, SendMessageOptions.DontRequireReceiver); }
	public void fireOnEventSpin360 () { scene.BroadcastMessage("onEventSpin360", null, SendMessageOptions.DontRequireReceiver); }
	public void fireOnEventGameStarted () { scene.BroadcastMessage("onEventGameStarted", null, SendMessageOptions.DontRequireReceiver); }
	public void fireOnEventReveal (Cell c) { scene.BroadcastMessage("onEventReveal", c, SendMessageOptions.DontRequireReceiver); }
	public void fireOnEventPadlock (Cell c) { scene.BroadcastMessage("onEventPadlock", c, SendMessageOptions.DontRequireReceiver); }
	public void fireOnEventGameOver () { scene.BroadcastMessage("onEventGameOver", null, SendMessageOptions.DontRequireReceiver); }

	/// <summary>
	/// The command name gets an "on" prefix, so "Spin360" sends "onSpin360", not "onEventSpin360".
	/// </summary>
	public void fireOnCommand (string name) { scene.BroadcastMessage("on" + name, null, SendMessageOptions.DontRequireReceiver); }
}
}
