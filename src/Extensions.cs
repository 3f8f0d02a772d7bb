/*
 * Adds in-place shuffles for lists and arrays as a forward Fisher–Yates pass; a null collection is
 * left unchanged.
 */
using System;
using System.Collections.Generic;

public static class Extensions
{

	public static void shuffle <T> (this IList<T> items) 
	{
		if (items == null) return;
					
		for (int l = items.Count - 1, i = 0; i <= l; i++) {
			// Integer Random.Range excludes its upper bound, so l + 1 lets r reach the last index.
			int r = UnityEngine.Random.Range(i, l + 1);
			T tmp = items[i];
			items[i] = items[r];
			items[r] = tmp;
		}
	
	}

	public static void shuffle <T> (this T[] items) 
	{
		if (items == null) return;
					
		for (int l = items.Length - 1, i = 0; i <= l; i++) {
			int r = UnityEngine.Random.Range(i, l + 1);
			T tmp = items[i];
			items[i] = items[r];
			items[r] = tmp;
		}
	
	}

}
