/*
 * Parses a JSON document whose top-level skus object carries count, total and a nested skus array
 * into a SKUS holder, converting each element through SKU.parse.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	public class SKUS {
		private static bool debug = false;

		public int count;

		public int total;

		/// <summary>
		/// Starts empty so ToString reports zero SKUs when nothing has been assigned.
		/// </summary>
		public SKU[] skus = new SKU[0];

		public SKUS() : base() {
		}

		public static SKUS parse(string json) {
			return _parse(json);
		}

		public override string ToString() {
			return "SKUS<" + count + "/" + total + "," + (skus != null ? "" + skus.Length : null) + ">";
		}

		private static SKUS _parse(string json) {
			SKUS skus = new SKUS();

			try {
				JSONObject jo = new JSONObject(json);
				JSONObject jsoskus = jo.GetField("skus");

				skus.count = (int) jsoskus.GetField("count").n;
				skus.total = (int) jsoskus.GetField("total").n;

				List<SKU> tmpList = new List<SKU>();
				JSONObject jsaskus = jsoskus.GetField("skus");
				foreach (JSONObject skujo in jsaskus.list) {
					SKU sku = SKU.parse(skujo);

					if (debug) {
						Debug.Log(sku);
					}

					tmpList.Add(sku);
				}
				// The array is replaced only after every element parses; any exception leaves it
				// empty and reaches the caller.
				skus.skus = tmpList.ToArray();
			} finally {
			}
			return skus;
		}
	}
}
