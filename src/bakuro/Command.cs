/*
 * Enlarges the object while the mouse is held on it. Releasing the button over the object plays a
 * sound and publishes the object's name as a command on the event bus. Moving the pointer off the
 * object first restores its size and cancels the command.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.bakuro {
public class Command : MonoBehaviour {
  private Vector3 normalscalevector;
  private Vector3 hilitescalevector;
  private bool hilited;
  /// <summary>
  /// Per-axis factors applied once in _Start to the starting scale; at 1.05 a scale of (2,2,2)
  /// becomes (2.1,2.1,2.1) while held.
  /// </summary>
  public float sx=1.05f;
  public float sy=1.05f;
  public float sz=1.05f;
// -------------------------------------------------------------
  void Start() {
    _Start();
  }
  // ------------------------------------------------------------
  void Update() {

  }
  // -------------------------------------------------------------
  void OnMouseDown() {
    _OnMouseDown();
  }
  // -------------------------------------------------------------
  void OnMouseUp() {
    _OnMouseUp();
  }
  // -------------------------------------------------------------
  void OnMouseExit() {
    _OnMouseExit();
  }
  // -------------------------------------------------------------
  private void _Start() {
    // Captured at start, so the rest size is whatever the scene set, and later edits to sx, sy or
    // sz take effect only on the next start.
    this.normalscalevector = this.transform.localScale;
    this.hilitescalevector = new Vector3(this.normalscalevector.x*sx,this.normalscalevector.y*sy,this.normalscalevector.z*sz);
  }
  // -------------------------------------------------------------
  private void _OnMouseDown() {
    this.transform.localScale = this.hilitescalevector;
    this.hilited = true;
  }
  // -------------------------------------------------------------
  private void _OnMouseUp() {
    // Unity sends OnMouseUp to the object that got OnMouseDown even after the pointer leaves it;
    // OnMouseExit clears hilited first, so a drag off does not fire.
    if(this.hilited) {
      SFX.instance.playSFX(SFX.Sounds.BOMP);
      this.fire();
    }
    this.transform.localScale = this.normalscalevector;
    this.hilited = false;
  }
  // -------------------------------------------------------------
  private void _OnMouseExit() {
    this.transform.localScale = this.normalscalevector;    
    this.hilited = false;
  }
  // -------------------------------------------------------------
  private void fire() {
    // The GameObject's name is the command identifier, so renaming the object changes what
    // listeners receive.
    EventBus.instance.fireOnCommand(this.name);
  }
}
}
