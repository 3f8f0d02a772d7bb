// Stand-in for the Amazon mobile ads banner plug-in (an ad service, not rebuilt): a load answers its
// listener on the next frame, loaded while Application.internetReachability says reachable and failed
// otherwise.
using UnityEngine;

namespace norletia.unity.x.amazonads
{
	public class AmazonBanner
	{
		public const int BANNER_TOP = 0;

		/// <summary>The object the native plug-in would send its callbacks to.</summary>
		public static string delegateGameObj;

		readonly IAmazonAdListener listener;

		/// <summary>Whether the banner shows now.</summary>
		public bool visible { get; private set; }

		public AmazonBanner(string appKey, bool testing, int position, IAmazonAdListener listener)
		{
			this.listener = listener;
		}

		public void Create() { }

		public void Load()
		{
			Host.Later(() =>
			{
				if (Application.internetReachability != NetworkReachability.NotReachable) listener.AdLoaded();
				else listener.AdLoadFailed("No network");
			});
		}

		public void Show() { visible = true; }

		public void Hide() { visible = false; }
	}
}
