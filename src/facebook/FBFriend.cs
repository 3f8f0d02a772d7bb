/*
 * Builds a friend record from a parsed dictionary holding id, name and a nested picture entry; a
 * missing key leaves that field null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace norletia.unity.facebook
{
	public class FBFriend
	{
		public readonly string friendname;
		public readonly string friendid;
		public readonly string friendpictureurl;


		public FBFriend(Dictionary<string, object> dict)
		{
			object item = null;
			if (dict.TryGetValue ("id", out item)) {
				// A value that is not a string also yields null here.
				friendid = item as string;
			}
			if (dict.TryGetValue ("name", out item)) {
				friendname = item as string;
			}
			if (dict.TryGetValue ("picture", out item)) {
				Dictionary<string, object> picdict;
				picdict = item as Dictionary<string, object>;
				object picturedata = null;
				// The url sits one level down, under the picture dictionary's own "url" key.
				if (picdict.TryGetValue("url", out picturedata)) {
					friendpictureurl = picturedata as string;
				}
			}
		}
	}

}
