/*
 * One board cell that keeps its state flags and drives its Tile and Icon visuals to match.
 * Revealed and exposed take priority: highlight, dim and flash change the tile only while both are
 * clear, and reveal changes it only while not exposed. Exposing also removes the parent Block, and
 * unexposing reverts it. Each cell adds itself to Model.instance.cells on Awake, and equality and
 * hashing use the Unity instance id.
 */
using UnityEngine;

namespace norletia.unity.bakuro {
public class Cell : MonoBehaviour
{
	public Tile tile;
	public Icon icon;
	public Decoration decoration;
	public Sprite lockSprite;
	private bool hilited, dimmed, revealed, exposed, locked, decorated;

    public Cell () { }

    void Awake() { _Awake(); }

	public override bool Equals(object o)
	{
		if (object.ReferenceEquals(o, null))
			return false;

        Cell c = (Cell)o;
        // Unity's overloaded != treats a destroyed object as null, so a destroyed cell compares
        // unequal.
        if (c != null)
			return (c.GetInstanceID() == GetInstanceID());
		return false;
	}

	public override int GetHashCode()
	{
		// Uses the same id as Equals, so equal cells hash alike.
		return GetInstanceID();
	}

    public Sprite getIconSprite() { return _getIconSprite(); }

	public void setHilited(bool _hilited) { _setHilited(_hilited); }
	public bool isHilited() { return _isHilited(); }

    public void setDimmed (bool _dimmed) { _setDimmed(_dimmed); }
    public bool isDimmed () { return _isDimmed();               }

    public void flash() { _flash(); }

	public void setRevealed(bool _revealed) { _setRevealed(_revealed); }
	public bool isRevealed() { return _isRevealed(); }

	public void setExposed(bool _exposed) { _setExposed(_exposed); }
	public bool isExposed() { return _isExposed(); }

    public void setLocked (bool _locked) { _setLocked(_locked); }
    public bool isLocked  () { return _isLocked();              }

    public void setDecorated (Sprite sprite) { _setDecorated(sprite); }
    public Sprite getDecoration () { return _getDecoration(); }
    public bool isDecorated() { return _isDecorated(); }

    public void reset() { _reset(); }

    private void _Awake () {
        // Needs Model.instance to exist before any cell wakes.
        Model.instance.cells.Add(this);
    }

    private Sprite _getIconSprite () {
        Sprite icn = null;
        icn = ((SpriteRenderer)icon.renderer).sprite;
        return icn;
    }

    private void _setHilited(bool _hilited) {
        // The flag is stored even when the tile is left unchanged. For example, setHilited(true)
        // on a revealed cell makes isHilited true while the tile does not change.
        this.hilited = _hilited;
        if(revealed || exposed) { return; }
        if(hilited) { tile.goHilite(); } else { tile.goIdle(); }
    }
    private bool _isHilited() { return hilited; }

    private void _setDimmed (bool _dimmed) {
        this.dimmed = _dimmed;
        if(revealed || exposed) { return; }
        if(dimmed) { tile.goDim(); } else { tile.goIdle(); }
    }
    private bool _isDimmed () { return dimmed; }


    private void _flash () {
        if(revealed || exposed) { return; }
        tile.goFlash();
    }

	private void _setRevealed(bool _revealed) {
		this.revealed = _revealed;
		if(exposed) { return; }
		if(revealed) { tile.goOut(); } else { tile.goIn(); }
	}
	private bool _isRevealed() { return revealed; }

	private void _setExposed(bool _exposed) {
		this.exposed = _exposed;
		// Exposing pushes the parent Block away via remove. Unexposing reverts the block first,
		// then returns tile and icon to idle.
		if (exposed) { tile.goExpose(); icon.goExpose(); remove(); } else { revert(); tile.goIdle(); icon.goIdle(); }
	}
	private bool _isExposed() { return exposed; }

    public void _setLocked (bool _locked) {
        this.locked = _locked;
        // The decoration is read before the next line, because the lock sprite overwrites the same
        // renderer.
        var deco = getDecoration();
        ((SpriteRenderer)decoration.renderer).sprite = locked ? lockSprite : null;
        if(!locked) { // needed for re-randomization button
            // Unlocking always blanks the renderer. Only if the earlier sprite was the padlock
            // wildcard is decorated cleared as well; any other decoration leaves the flag true.
            if(deco == Wildcards.instance.padlock) { _setDecorated(null); }
        }
    }
    public bool _isLocked () { return locked; }

    private void _setDecorated (Sprite sprite) {
        // Any non-null sprite counts as decorated. Because the lock shares this renderer, setting
        // a decoration replaces a visible lock without touching locked.
        decorated = sprite != null;
        ((SpriteRenderer)decoration.renderer).sprite = sprite;
    }
    private Sprite _getDecoration () {
        return ((SpriteRenderer)decoration.renderer).sprite;
    }
    private bool _isDecorated () { return decorated; }

    private void _reset () {
        // The block is reverted before the flags and visuals are cleared, and all six flags end
        // false.
        revert();
        hilited = false;
        dimmed = false;
        revealed = false;
        exposed = false;
        locked = false;
        decorated = false;
        tile.goIdle();
        icon.goIdle();
        ((SpriteRenderer)decoration.renderer).sprite = null;
    }

	private void remove () {
		// The Block is expected on the parent transform.
		var block = transform.parent.GetComponent<Block>();
		block.remove();
	}

	private void revert () {
		var block = transform.parent.GetComponent<Block>();
		block.revert();
	}

}
}
