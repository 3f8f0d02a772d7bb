/*
 * Shows the button by animation once game over arrives, after holding it in its idle state from
 * Start.
 */
using UnityEngine;

namespace norletia.unity.bakuro {
public class GoYouTubeButton : MonoBehaviour {
  private Animator animator;
  private class Triggers {
    public int idle;
    public int show;
    public int hide;
  }
  private Triggers triggers = new Triggers();

  public void Start() {
    this._Start();
  }

  public void onEventGameOver() {
    this._onEventGameOver();
  }

  private void _Start() {
    this.animator = this.GetComponent<Animator>();
    // Hashed once so each trigger is later set by integer id instead of by string.
    this.triggers.idle = Animator.StringToHash("idle");
    this.triggers.show = Animator.StringToHash("show");
    this.triggers.hide = Animator.StringToHash("hide");
    this.animator.SetTrigger(this.triggers.idle);
  }

  private void _onEventGameOver() {
    this.animator.SetTrigger(this.triggers.show);
 }
}
}
