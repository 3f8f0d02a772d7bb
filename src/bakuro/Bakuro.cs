/*
 * Static helpers that log version and device/cache details and build the URLs for the game's
 * service and asset bundle. Online, the bundle URL is the service root plus a storage path and a
 * bucket query. Offline, both the service root and the bundle location point into the
 * streaming-assets folder, and the bundle sits in a platform-specific subfolder.
 */
using UnityEngine;
namespace norletia.unity.bakuro {
public class Bakuro {
	public const string version = "2.0006";
    public Bakuro () { }
	public static void info (bool verbose) { _info(verbose); }
    public static string bundle (bool offline) { return _bundleURL(offline); }
    public static string service (bool offline) { return _service(offline); }
    private static void _info (bool verbose) {
        Debug.Log("Bakuro V " + version);
        if(verbose) {
            Debug.Log("Application.platform: " + Application.platform);
            Debug.Log("Application.internetReachability: " + Application.internetReachability);
            Debug.Log("Caching.spaceOccupied: " + Caching.spaceOccupied);
            Debug.Log("Caching.spaceFree: " + Caching.spaceFree);
            Debug.Log("Caching.maximumAvailableDiskSpace: " + Caching.maximumAvailableDiskSpace);
        }
    }
    private static string _bundleURL(bool offline) {
        var url = _service(offline) + "storage/v1/" + bundleResource();
        // Offline replaces the whole URL. On Android this gives streamingAssetsPath +
        // "/bundle-android/".
        if(offline) { url = _streamingAssetsPath() + bundleFolder(); }
        return url;
    }
    private static string bundleFolder () {
        var folder = "bundle/";
        // Each check overwrites the last, and platforms not named here keep "bundle/".
        if(Application.platform == RuntimePlatform.Android) { folder = "bundle-android/"; }
        if(Application.platform == RuntimePlatform.IPhonePlayer) { folder = "bundle-iphone/"; }
        if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) { folder = "bundle-web/"; }
        return folder;
    }
    private static string _streamingAssetsPath () {
        string folder = string.Empty;
        folder = Application.streamingAssetsPath + "/";
        return folder;
    }
    private static string _service (bool offline) {
        var url = "http://service.example/";
        if(offline) { url = _streamingAssetsPath(); }
        return url;
    }
    private static string bundleResource () {
        var bucket = "game-flipout-standalone";
        // This second assignment replaces the first, so the query always names the android bucket.
        bucket = "game-flipout-android";
        return "bundle?bucket="+bucket+"&object=";
    }
}
}
