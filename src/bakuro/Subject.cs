/*
 * Copies subject, title, link and image URLs, width and height from a JSON object into a Subject.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	public class Subject {
		public string subject;

		public string title;

		public string urlLink;

		public string urlImage;

		public int width;

		public int height;

		public Subject() : base() {
		}

		public static Subject parse(JSONObject jsonobject) {
			Subject subject = new Subject();
			try {
				subject.subject = jsonobject.GetField("subject").str;
				subject.title = jsonobject.GetField("title").str;
				subject.urlLink = jsonobject.GetField("urlLink").str;
				subject.urlImage = jsonobject.GetField("urlImage").str;
				subject.width = (int) jsonobject.GetField("width").n;
				subject.height = (int) jsonobject.GetField("height").n;
			} catch (UnityException ex) {
				Debug.Log(ex);
			}

			return subject;
		}
	}
}
