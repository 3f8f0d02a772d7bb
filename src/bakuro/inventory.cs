/*
 * Downloads an asset bundle through Unity's versioned cache and hands its main asset to a
 * Callback. The coroutine runs on the MonoBehaviour the caller passes in, not on this component,
 * and the callback gets onCompleted only when the bundle loaded without error.
 */
using UnityEngine;
using System;
using System.Collections;

namespace norletia.unity.bakuro
{
public class Inventory : MonoBehaviour {
	
	private static bool debug = true;
	
	public interface Callback
	{
		void onCompleted(Inventory _inventory, UnityEngine.Object o);
		void onFailed(Inventory _inventory);		
	}
	
	public static Inventory instance;
	
	public Inventory()
	{
		instance = this;
	}

	public void cache(MonoBehaviour mono, Callback callback, string url, int version)
	{
		_cache(mono, callback, url, version);
	}
	
	
	private void _cache(MonoBehaviour mono, Callback callback, string url, int version)
	{	

		// With a null host the request is dropped and the callback is never called.
		if (mono == null)
			return;
		
		mono.StartCoroutine(coCache(callback, url, version));		
	}
	
	
	private IEnumerator coCache(Callback callback, string url, int version) {
		
		bool success = false;
        UnityEngine.Object o = null;

		try {
			
			if (debug)
			{
				Uri myUri = new Uri(url);
				
				string filename = myUri.LocalPath;
				
				// Debug-only check using the URL's local path as the cache name; any exception
				// here is only logged and does not stop the download.
				bool cached = Caching.IsVersionCached(filename, version);
			

				if (!cached)
					Debug.Log("CACHE<" + filename + "," + version + ">");
			}
		}
		catch (Exception e)
			{
			Debug.Log(e);	
		}

		AssetBundle bundle = null;

		url = convertToDownload(url);
		
		WWW www = WWW.LoadFromCacheOrDownload("" + url, version);

        yield return www; 	
		
			
		try {
			
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("WARNING: FAILED TO LOAD " + url + " " + www.error);
			}
			else
			{
				bundle = www.assetBundle;
				
				o = bundle.mainAsset;
				
				
				success = true;
			}			
		}
		catch (Exception e)
		{
			Debug.Log(e);	
		}
		
		finally {
			if (www != null)
				www.Dispose();
			
			// Unload(false) on success keeps the extracted main asset usable; on failure
			// Unload(true) also destroys anything loaded from the bundle.
			if (bundle != null)
				bundle.Unload(!success);
		}
		
		
		_callback(callback, o, success);

	}
	
	private string convertToDownload(string _url)
	{
		string url = "" + _url;
		
		if (url.Contains("bundle?bucket="))
		{
			// For example ".../bundle?bucket=b&object=o" becomes ".../download/b/o".
			url = url.Replace("bundle?bucket=", "download/");
			url = url.Replace("&object=", "/");
		}
		
		return url;
	}
	
	
	
	private void _callback(Callback callback, UnityEngine.Object o, bool success) {
		if (callback == null) return;
		if (success)
			callback.onCompleted(this, o);
		else
			callback.onFailed(this);			
	}
	
}
}
