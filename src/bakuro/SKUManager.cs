using System;
using System.Collections.Generic;

using norletia.unity.x;

using UnityEngine;

using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	/// <summary>
	/// Fetches the store's SKUs and keeps them in a static list shared by every instance.
	/// </summary>
	public class SKUManager : Singleton<SKUManager> {
		/**
		 * this is my user's global skus
		 */
		private static readonly List<SKU> allSkus = new List<SKU>();

		private bool fetched;

		public SKUManager() : base() {
		}

		public void fetchSKUs() {
			_fetchSKUs();
		}

		public bool hasFetched() {
			return fetched;
		}

		/// <summary>
		/// Returns a copy, so callers cannot change the shared list.
		/// </summary>
		public List<SKU> allSKUs() {
			return new List<SKU>(allSkus);
		}

		/**
		 * @param type
		 */
		public List<SKU> allSKUs(string type) {
			return _allSKUs(type);
		}

		/**
		 * @param type
		 */
		private List<SKU> _allSKUs(string type) {
			List<SKU> rv = new List<SKU>();
			foreach (SKU sku in allSkus) {
				// A null type matches every SKU.
				if (type == null || type.Equals(sku.type)) {
					rv.Add(sku);
				}
			}
			return rv;
		}

		private void _fetchSKUs() {
			// reset
			fetched = false;

			StartCoroutine(coFetch());
		}

		private IEnumerator<object> coFetch() {
            // set the base url
			string path = Singleton<Configuration>.instance.offline ? "skus.json" : "storage/v1/items?selection=0,999&owner=norletia.flipout";
            string url = Bakuro.service(Singleton<Configuration>.instance.offline) + path;

			// (asynchronously) fetch the SKUs json payload
			WWW www = new WWW(url);

			// wait until done
			yield return www;

			// see if it was successful
			if (String.IsNullOrEmpty(www.error)) {
				try {
					string json = www.text;

					_parse(json);

					// mark as fetched, avoid race condition on
					// checking the list, if list is empty
					// which implies nothing has been fetched, like when
					// a user hasn't bought anything yet.
					fetched = true;
				} catch (UnityException ex) {
					// DEBUG
					Debug.Log(ex);
				}
			}
			www.Dispose();
		}

		private void _parse(string json) {
			try {
				JSONObject jo = new JSONObject(json);
				JSONObject items = jo.GetField("items");

				List<SKU> tmpSkus = new List<SKU>();
				// The payload nests the array as items.items.
				JSONObject skusjsa = items.GetField("items");
				foreach (JSONObject o in skusjsa.list) {
					SKU sku = SKU.parse(o);
					tmpSkus.Add(sku);
				}

				// reset and update static list, only once every SKU has parsed
				allSkus.Clear();
				allSkus.AddRange(tmpSkus);
			} finally {
			}
		}
	}
}
