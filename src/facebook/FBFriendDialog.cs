/*
 * Lists the friends of one category in pages, one friend per entry slot. Opening the dialog loads
 * the friends and shows page 0. A horizontal touch swipe turns pages, wrapping at both ends.
 * Picking an entry makes that friend the share target, hands the share to FBManager and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace norletia.unity.facebook
{
	public class FBFriendDialog : Dialog
	{
		public FBFriendDialogEntry[] entries;

		public FBManager.FriendCategory category;

		public FBShare share;

		public GameObject nofriends;
		
		public FBManager.FBShareListener listener = null;
			
		private List<FBFriend> friends;

		private int page = 0;
		private int pages = 1;
		private int itemsperpage;

		private float prevmx;

		public override void DialogOpen()
		{
			base.DialogOpen();
			setupFriends();
		}

		public void selectFriend(FBFriend friend)
		{
			share.shareuser = friend.friendid;
			FBManager.instance.Share(share, listener);
			DialogClose();
		}


		private void Update()
		{
			_Update();
		}

		private void setupFriends()
		{
			friends = FBManager.instance.getFriends (category);
			nofriends.SetActive (friends.Count == 0);

			itemsperpage = entries.Length;
			// Ceiling division with a floor of one page: 7 friends in 3 slots give (7 + 2) / 3 = 3
			// pages, and 0 friends still give 1.
			pages = Math.Max (1, (friends.Count + itemsperpage - 1) / itemsperpage);
			page = 0;

			bind ();
		}

		private void _Update()
		{
			if (!DUI.activeSelf)
				return;

			if (Input.touchCount > 0) {
				Touch touch = Input.GetTouch (0);
				switch (touch.phase) {
				case TouchPhase.Began:
					prevmx = touch.position.x;
					break;
				case TouchPhase.Ended:
					// dx is start x minus end x, so a leftward swipe of more than 40 pixels goes
					// back a page and a rightward one goes forward.
					float dx = prevmx - touch.position.x;
					if (dx > 40.0f) 
						_PrevPage();
					else if (dx < -40.0f) 
						_NextPage();
					break;
				}
			}
		}

		private void _PrevPage()
		{
			if (pages <= 1)
				return;

			page--;


			// Going back from page 0 wraps to the last page.
			if (page < 0) 
				page = pages - 1;

			bind ();
		}

		private void _NextPage()
		{
			if (pages <= 1)
				return;

			page++;
			
			if (page >= pages) 
				page = 0;

			bind ();
		}

		private void bind ()
		{
			for (int i = 0; i < itemsperpage; i++) {
				// Slot i shows friend page * itemsperpage + i, and slots past the end are hidden;
				// on the last of 3 pages with 7 friends and 3 slots, only slot 0 shows.
				int index = page * itemsperpage + i;
				if (index < friends.Count) {
					entries [i].setFriend (friends [index], this);
					entries [i].gameObject.SetActive(true);
				}
				else {
					entries [i].gameObject.SetActive(false);
				}
			}
		}
	}
}
