/*
 * Holds one store item's fields as read from a JSON object, with equality and hashing based only
 * on the numeric id, so two SKUs with the same id but different versions compare equal.
 */
using System;

using norletia.unity.x;

using UnityEngine;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	[Serializable]
	public class SKU {
		/**
		 * <pre>
		 * "id": 2,
		 * </pre>
		 */
		public long id;

		/**
		 * <pre>
		 * "objectid": "norletia.flipout.sku.combination",
		 * </pre>
		 */
		public string objectid;

		/**
		 * <pre>
		 * "productid": "clip",
		 * </pre>
		 */
		public string productid;

		/**
		 * <pre>
		 * "version": 1,
		 * </pre>
		 */
		public int version;

		/**
		 * <pre>
		 * "type": "combination",
		 * </pre>
		 */
		public string type;

		/**
		 * <pre>
		 * "rating": "pg",
		 * </pre>
		 */
		public string rating;

		/**
		 * <pre>
		 * "price": 24.0,
		 * </pre>
		 */
		public float price;

		public SKU() : base() {
		}

		public static SKU parse(JSONObject jsonskuobject) {
			return _parse(jsonskuobject);
		}

		/**
		 * @see Object#toString()
		 */
		public override string ToString() {
			// Prints id, product id and version, for example SKU<2,clip,V1>.
			return "SKU<" + id + "," + productid + ",V" + version + ">";
		}

		/**
		 * @see Object#equals(Object)
		 */
		public override bool Equals(object o) {
			bool equal = false;
			SKU sku = o as SKU;
			if (sku != null) {
				equal = (sku.id == this.id);
			}
			return equal;
		}

		/**
		 * @see Object#hashCode()
		 */
		public override int GetHashCode() {
			// Hashing the id keeps the hash consistent with Equals.
			return this.id.GetHashCode();
		}

		private string _getID() {
			return productid;
		}

		private int _getVersion() {
			return version;
		}

		/// <summary>
		/// Numeric JSON values are cast to integral types, so a fractional id or version is
		/// truncated.
		/// </summary>
		private static SKU _parse(JSONObject jsonskuobject) {
			SKU sku = new SKU();
			// The finally block is empty and nothing is caught, so a failure reading any field
			// propagates to the caller and no partial SKU is returned.
			try {
				sku.id = (long) jsonskuobject.GetField("id").n;
				sku.productid = jsonskuobject.GetField("productid").str;
				sku.price = jsonskuobject.GetField("price").n;
				sku.type = jsonskuobject.GetField("type").str;
				sku.version = (int) jsonskuobject.GetField("version").n;
				sku.objectid = jsonskuobject.GetField("objectid").str;
				sku.rating = jsonskuobject.GetField("rating").str;
			} finally {
			}
			return sku;
		}
	}
}
