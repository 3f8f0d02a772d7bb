/*
 * Carries one share's content to FBManager; null fields keep the manager's stored values.
 */
namespace norletia.unity.facebook {
public class FBShare {
  public string shareheader = string.Empty;
  public string sharecaption = string.Empty;
  public string shareimageurl = string.Empty;
  public string shareuser = string.Empty;
  public string sharelink = string.Empty;
}
}
