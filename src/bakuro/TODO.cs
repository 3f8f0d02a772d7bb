/*
 * Declares an empty class with no fields or methods in the game namespace.
 */
using UnityEngine;

using System;

using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace norletia.unity.bakuro {
	public class TODO {
	}
}
