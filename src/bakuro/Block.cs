/*
 * Component on a Cell's parent that turns mouse presses into reveal requests and moves its physics
 * body when the cell is exposed or reset. A press highlights the cell only while playing and only
 * if the cell is neither revealed nor exposed. Releasing on a still-highlighted cell broadcasts a
 * reveal through EventBus, and leaving the block drops the highlight, which cancels it. The
 * removed flag is kept whether or not falling tiles are on, so a later configure can reapply it.
 */
using UnityEngine;
namespace norletia.unity.bakuro {
public class Block : MonoBehaviour
{
    public Cell cell;
    private Vector3 removev, revertv;
    private bool removed;

    public Block () { }

    void Awake() { _Awake(); }

    void OnMouseDown() { _OnMouseDown(); }
    void OnMouseExit() { _OnMouseExit(); }
    void OnMouseUp  () { _OnMouseUp();   }

    public void remove() { _remove(); }
    public void revert() { _revert(); }

    public void onEventConfigure() { _onEventConfigure(); }

    private void _Awake () {
	    // Positions are captured once from the starting localPosition, so removev is the start
	    // pushed 5 units along local z. For example, a start of (1,2,0) gives removev (1,2,5) and
	    // revertv (1,2,0).
	    removev = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + 5f);
	    revertv = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        removed = false;
    }

    private void _OnMouseDown () {
        // The input time is recorded even when the press is then ignored.
        Model.instance.lastUserInput = Time.time;
        bool cellblocked = cell.isRevealed() || cell.isExposed();
        if (cellblocked) { return; }
        // OnMouseUp acts only on a highlighted cell, so this highlight is what allows a later
        // reveal.
        if(Model.instance.playing) { cell.setHilited(true); }
    }

    private void _OnMouseExit () { cell.setHilited(false); }

    private void _OnMouseUp () {
        if(Model.instance.playing && cell.isHilited()) {
            cell.setHilited(false);
            // The reveal is handled by whichever scene components define onEventReveal, not here.
            EventBus.instance.fireOnEventReveal(cell);
        }
    }

    private void _remove () {
        // Without falling tiles the body is left alone and only the flag changes.
        if(Model.instance.fallingTiles) {
            // Gravity is turned off and every axis is frozen, so the block stays at removev.
            transform.rigidbody.useGravity = false;
            transform.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
                                              RigidbodyConstraints.FreezeRotationY |
                                              RigidbodyConstraints.FreezeRotationZ |
                                              RigidbodyConstraints.FreezePositionX |
                                              RigidbodyConstraints.FreezePositionY |
                                              RigidbodyConstraints.FreezePositionZ;
            transform.localPosition = removev;
        }
        removed = true;
    }

    /// <summary>
    /// Returns the block to its start position with gravity on, leaving it free to move only along
    /// y. The removed flag is cleared either way, so a later configure leaves the block in play.
    /// </summary>
    private void _revert () {
        if(Model.instance.fallingTiles) {
            transform.localPosition = revertv;
            transform.rigidbody.useGravity = true;
            transform.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
                                              RigidbodyConstraints.FreezeRotationY |
                                              RigidbodyConstraints.FreezeRotationZ |
                                              RigidbodyConstraints.FreezePositionX |
                                              RigidbodyConstraints.FreezePositionZ;
        }
        removed = false;
    }

    /// <summary>
    /// With falling tiles, gravity is on and only y movement is allowed, so blocks can drop.
    /// Without falling tiles, everything is frozen.
    /// </summary>
    private void _onEventConfigure () {
        if(Model.instance.fallingTiles) {
            transform.rigidbody.useGravity = true;
            transform.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
                                              RigidbodyConstraints.FreezeRotationY |
                                              RigidbodyConstraints.FreezeRotationZ |
                                              RigidbodyConstraints.FreezePositionX |
                                              RigidbodyConstraints.FreezePositionZ;
            // This must come after the constraints above, because _remove replaces them to keep a
            // removed block out of play.
            if(removed) { _remove(); }
        } else {
            transform.rigidbody.useGravity = false;
            transform.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX |
                                              RigidbodyConstraints.FreezeRotationY |
                                              RigidbodyConstraints.FreezeRotationZ |
                                              RigidbodyConstraints.FreezePositionX |
                                              RigidbodyConstraints.FreezePositionY |
                                              RigidbodyConstraints.FreezePositionZ;
        }
    }
}
}
