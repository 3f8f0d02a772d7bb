// Stand-in for the Amazon mobile ads banner plug-in (an ad service, not rebuilt): a load answers its
// listener on the next frame, loaded while Application.internetReachability says reachable and failed
// otherwise. What it does shows in the log.
using UnityEngine;

namespace norletia.unity.x.amazonads
{
	public class AmazonBanner
	{
		public const int BANNER_TOP = 0;

		/// <summary>The object the native plug-in would send its callbacks to.</summary>
		public static string delegateGameObj;

		readonly IAmazonAdListener listener;

		public AmazonBanner(string appKey, bool testing, int position, IAmazonAdListener listener)
		{
			this.listener = listener;
		}

		public void Create() { }

		public void Load()
		{
			Debug.Log("Amazon banner load");
			Host.Later(() =>
			{
				if (Application.internetReachability != NetworkReachability.NotReachable) listener.AdLoaded();
				else listener.AdLoadFailed("No network");
			});
		}

		public void Show() { Debug.Log("Amazon banner shown"); }

		public void Hide() { Debug.Log("Amazon banner hidden"); }
	}
}
