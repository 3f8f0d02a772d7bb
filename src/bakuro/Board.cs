/*
 * Plays the board's spin animation when an onEventSpin360 broadcast arrives. Trigger names are
 * hashed once in Start so the animator can be driven by id.
 */
using UnityEngine;
namespace norletia.unity.bakuro {
public class Board : MonoBehaviour
{
    private Animator animator;
    private readonly Triggers triggers = new Triggers();

    public Board () { }

    void Start() { _Start(); }

    public void onEventSpin360() { _onEventSpin360(); }

    private void _Start () {
        animator = GetComponent<Animator>();
        triggers.idle = Animator.StringToHash("idle");
        triggers.spin360 = Animator.StringToHash("spin360");
    }

    private void _onEventSpin360 () {
        // Relies on Start having run. Before that, animator is unset.
        animator.SetTrigger(triggers.spin360);
    }

    private class Triggers {
            public int idle;
            public int spin360;

        }
}
}
