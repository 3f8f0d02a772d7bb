/*
 * Shows one friend's name and downloaded picture, and turns a click or tap into a selection on its
 * dialog. A press enlarges the entry. A release restores its size and, if the pointer never left
 * the entry, calls the dialog's selectFriend. setFriend must run before a click can select
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace norletia.unity.facebook
{
	public class FBFriendDialogEntry : MonoBehaviour
	{
		public GameObject friendavatar;
		public TextMesh friendname;
		
		private FBFriend friend;
		private FBFriendDialog dialog;

		private float sx = 1.05f;
		private float sy = 1.05f;
		private float sz = 1.05f;

		private Vector3 normalscalevector;
		private Vector3 hilitescalevector;
		private bool hilited = false;


		public void setFriend(FBFriend _friend, FBFriendDialog _dialog)
		{
			dialog = _dialog;
			friend = _friend;

			friendname.text = friend.friendname;

			// A download still out is for the friend this entry showed before.
			StopAllCoroutines();
			// With no url, the previous friend's texture is cleared instead.
			if (friend.friendpictureurl != null)
				StartCoroutine(fetchPicture( friend.friendpictureurl ));
			else if (friendavatar.renderer != null && friendavatar.renderer.material != null)
				friendavatar.renderer.material.mainTexture = null;
		}

		private void Start()
		{
			_Start();
		}

		private void OnMouseDown()
		{
			_OnMouseDown();
		}

		private void OnMouseUp()
		{
			_OnMouseUp();
		}

		private void OnMouseExit()
		{
			_OnMouseExit();
		}

		private System.Collections.IEnumerator fetchPicture (string url)  
		{  
			WWW  www  =  new  WWW (url);  
			// Yielding the WWW pauses the coroutine until the download finishes.
			yield  return  www;
			
			if (friendavatar.renderer != null && friendavatar.renderer.material != null)
				friendavatar.renderer.material.mainTexture = www.texture;
			www.Dispose();
		}


		private void _Start()
		{
			// The scale set in the scene is recorded here; the highlight is 5% larger on each
			// axis, so 2 becomes 2.1.
			normalscalevector = gameObject.transform.localScale;
			hilitescalevector = new Vector3 (normalscalevector.x * sx, normalscalevector.y * sy, normalscalevector.z * sz);
		}


		private void _OnMouseDown()
		{
			transform.localScale = hilitescalevector;
			hilited = true;
		}		

		private void _OnMouseUp()
		{
			// OnMouseExit clears hilited, so dragging off the entry before release cancels the
			// selection.
			if (hilited) {
				_invoke();
			}
			transform.localScale = normalscalevector;
			hilited = false;
		}
		
		private void _OnMouseExit()
		{
			transform.localScale = normalscalevector;
			hilited = false;
		}

		private void _invoke()
		{
			if (dialog != null && friend != null) {
				dialog.selectFriend(friend);
			}
		}
	}
}
