/*
 * Reads the puzzle count from the status object of a JSON document.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	public class Status {
		/**
		 * "status": {
		 *		"numpuzzles": 32,
		 */
		public uint numpuzzles;

		public Status() : base() {
		}

		public static Status parse(JSONObject jsonobject) {
			Status status = new Status();
			try {
				JSONObject jsostat = jsonobject.GetField("status");

				status.numpuzzles = (uint) jsostat.GetField("numpuzzles").n;
			} catch (UnityException ex) {
				Debug.Log(ex);
			}
			return status;
		}
	}
}
