// The game's own configuration of Unibill: the store to use, the items (as IAPManager builds them) and the
// Google Play key. Unibiller's stand-in lists its items from here.
using System.Collections.Generic;

namespace Unibill.Impl
{
	public static class NorletiaUniConfig
	{
		public static bool useamazon;
		public static readonly List<Dictionary<string, object>> skus = new List<Dictionary<string, object>>();
		public static string googlepublickey;
	}
}
