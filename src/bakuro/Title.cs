/*
 * Shows the subject's title on a TextMesh at game over, blank until then, cut to maxLength.
 */
using UnityEngine;

namespace norletia.unity.bakuro {
public class Title : MonoBehaviour {
  public int maxLength;

  private void Start() {
    this._Start();
  }

  public void onEventGameOver() {
    this._onEventGameOver();
  }

  private void _Start() {
    this.setTitle(string.Empty);
  }

  private void _onEventGameOver() {
    if(Model.instance.subject != null) {
      this.setTitle(Model.instance.subject.title);
    }
  }

  private void setTitle(string text) {
    TextMesh tm = this.GetComponent<TextMesh>();
    if(tm != null) {
      // Concatenation turns a null title into empty; with maxLength 10 a 14-character title keeps
      // 10 characters plus " ...".
      string _s = string.Empty + text;
      if(_s.Length > this.maxLength) {
        _s = _s.Substring(0,this.maxLength) + " ...";
      }
      tm.text =_s;
    }
  }
}
}
