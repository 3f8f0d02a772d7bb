/*
 * Wraps the Facebook SDK in a single persistent component that handles login, friend lookup and
 * sharing. Login can also start two Graph queries, one for friends and one for invitable friends,
 * whose replies arrive in either order and are merged once both are in. Sharing goes either
 * through the feed dialog, using content copied from an FBShare, or through Graph posts of text or
 * a photo. Outcomes reach callers through the two listener interfaces. Each call replaces the
 * stored listener, so only the most recent caller of each kind hears the result.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

namespace norletia.unity.facebook {
public class FBManager : MonoBehaviour {
  /// <summary>
  /// Gates the Debug.Log tracing in the callbacks; false keeps them silent.
  /// </summary>
  private static readonly bool debug = false;

  /// <summary>
  /// FBLoginComplete follows every authorization result, logged in or cancelled; FBFriendsComplete
  /// comes only when friends were requested and both queries have replied.
  /// </summary>
  public interface FBLoginListener {
    void FBLoginComplete();
    void FBFriendsComplete();
  }

  public interface FBShareListener {
    void FBShareSuccess();
    void FBShareFail();
  }

  /// <summary>
  /// Chooses what getFriends copies: Gamers is the friends field, Invitables the invitable_friends
  /// field, All both joined.
  /// </summary>
  public enum FriendCategory {
    All, Gamers, Invitables
  }

  /// <summary>
  /// Set by the first instance to wake; any later copy destroys its own GameObject in _Awake.
  /// </summary>
  public static FBManager instance = null;

  /// <summary>
  /// Remembered across the asynchronous login so onAuthorization knows whether to start the friend
  /// queries.
  /// </summary>
  private bool requestfriends = false;
  private FBLoginListener loginlistener;
  private FBShareListener sharelistener;
  private string loggedinuser = null;

  private List<FBFriend> friendlist = new List<FBFriend>();
  private List<FBFriend> invitablefriendlist = new List<FBFriend>();
  private List<FBFriend> allfriendlist = new List<FBFriend>();
  /// <summary>
  /// Each goes true when its reply arrives, error or not; checkFriends needs both.
  /// </summary>
  private bool friendscomplete = false;
  private bool invitablescomplete = false;

  /// <summary>
  /// Pending feed content, filled from an FBShare and cleared after the dialog is opened; a null
  /// FBShare field keeps whatever is stored here.
  /// </summary>
  private string shareheader = string.Empty;
  private string sharecaption = string.Empty;
  private string shareimageurl = string.Empty;
  private string shareuser = string.Empty;
  private string sharelink = string.Empty;

  public void Login (FBLoginListener listener, bool friends = false) {
    _Login(listener,friends);
  }

  public bool IsLoggedIn() {
    return FB.IsLoggedIn;
  }

  public void Logout() {
    FB.Logout();
  }

  public string UserName() {
    return loggedinuser;
  }

  /// <summary>
  /// Returns a fresh copy, so callers can change it without touching the stored lists; All stays
  /// empty until both queries have replied.
  /// </summary>
  public List<FBFriend> getFriends(FriendCategory category) {
    switch(category) {
    case FriendCategory.All:
      return new List<FBFriend>(allfriendlist);
    case FriendCategory.Gamers:
      return new List<FBFriend>(friendlist);
    case FriendCategory.Invitables:
      return new List<FBFriend>(invitablefriendlist);
    default:
      return new List<FBFriend>();
    }
  }

  public void Share (FBShare share, FBShareListener listener) {
    _Share(share,listener);
  }

  public void Post (string _text, FBShareListener listener) {
    _Post(_text,listener);
  }

  public void PostScreenshot (string _text, string _filename, FBShareListener listener) {
    _PostScreenshot(_text,_filename,listener);
  }
  
  public void PostScreenshot (string _text, byte[] bytes, FBShareListener listener) {
    _PostScreenshot(_text,bytes,listener);
  }

  private void Awake () {
    _Awake();
  }

  private void Start() {
    FB.Init(onInitComplete,onHideUnity,null);
  }

  private void _Awake () {
    // The first instance survives scene loads; a duplicate from a reloaded scene removes itself,
    // so one manager owns the SDK callbacks.
    if(instance == null) {
      DontDestroyOnLoad(gameObject);
      instance = this;
    }
    else if(instance != this) {
      Destroy(gameObject);
    }
  }

  private void _Login (FBLoginListener listener, bool friends) {
    this.loginlistener = listener;
    this.requestfriends = friends;
    // onAuthorization receives the result whether the user accepts or cancels.
    FB.Login("publish_stream",onAuthorization);
  }

  private void _Share (FBShare share, FBShareListener listener) {
    // A null share is dropped without telling the listener.
    if(share == null) {
      return;
    }

    if(share.shareheader != null) {
      this.shareheader = share.shareheader;
    }
    if(share.sharecaption != null) {
      this.sharecaption = share.sharecaption;
    }
    if(share.shareimageurl != null) {
      this.shareimageurl = share.shareimageurl;
    }
    if(share.shareuser != null) {
      this.shareuser = share.shareuser;
    }
    if(share.sharelink != null) {
      this.sharelink = share.sharelink;
    }

    // When logged out no dialog opens and the listener is neither stored nor called; the copied
    // fields remain for a later share.
    if(FB.IsLoggedIn) {
      this.sharelistener = listener;
      this._Share();
    }
  }

  private void _Share() {
    string link = this.sharelink;
    string linkName = this.shareheader;
    string linkCaption = string.Empty;
    string linkDescription = this.sharecaption;
    string picture = this.shareimageurl;
    string mediaSource = string.Empty;
    string actionName = string.Empty;
    string actionLink = string.Empty;
    string reference = string.Empty;
    Dictionary<string, string[]> properties = new Dictionary<string, string[]>();
    // Only link, name, description and picture carry data; the other feed fields go out empty.
    FB.Feed(this.shareuser,link,linkName,linkCaption,linkDescription,picture,mediaSource,actionName,actionLink,reference,properties,onShareResult);

    // Cleared right after the dialog is requested, before onShareResult runs, so stored content
    // applies to one share only.
    this.shareuser = string.Empty;
    this.shareheader = string.Empty;
    this.sharecaption = string.Empty;
    this.shareimageurl = string.Empty;
    this.sharelink = string.Empty;
  }

  private void onInitComplete() {
    if(debug == true) {
      Debug.Log("FBManager.onInitComplete");
    }
  }

  private void onHideUnity(bool isGameShown) {
    if(debug == true) {
      Debug.Log("FBManager.onHideUnity " + isGameShown);
    }
    // Pauses gameplay while the SDK covers the game and resumes at normal speed when it is shown
    // again.
    Time.timeScale = (isGameShown ? 1 : 0);
  }

  private void onAuthorization(FBResult result) {
    if(FB.IsLoggedIn) {

      if(debug == true) {
        Debug.Log("FBLogin user " + FB.UserId);
      }

      // Lists and flags are reset before the requests so a repeat login does not append to old
      // results; each query asks for the user's name plus up to 100 entries with name and picture.
      if(this.requestfriends == true) {
        friendlist.Clear();
        invitablefriendlist.Clear();
        allfriendlist.Clear();

        invitablescomplete = false;
        friendscomplete = false;
        FB.API("/me?fields=name,friends.limit(100).fields(name,picture)",HttpMethod.GET,onFriendsResult);
        FB.API("/me?fields=name,invitable_friends.limit(100).fields(name,picture)",HttpMethod.GET,onInvitablesResult);
      }
    }
    else {
      if(debug == true) {
        Debug.Log("FBLogin cancelled");
      }
    }

    // Called as soon as the queries are sent, without waiting for their replies.
    if(loginlistener != null) {
      loginlistener.FBLoginComplete();
    }
  }

  private void onFriendsResult(FBResult result) {
    if(result.Error != null) {
      if(debug == true) {
        Debug.Log("FB Friends result error: " + result.Error);
      }
    }
    else {
      if(debug == true) {
        Debug.Log("FB Friends result: " + result.Text);
      }

      // The reply's name sets the value UserName returns; each object in friends.data becomes an
      // FBFriend, and entries that are not objects are skipped.
      Dictionary<string, object> dic = Json.Deserialize(result.Text) as Dictionary<string, object>;
      
      object name;
      if(dic.TryGetValue("name", out name)) {
        this.loggedinuser = name as string;
      }

      object friends;
      if(dic.TryGetValue("friends", out friends)) {
        Dictionary<string, object> friendsdic = friends as Dictionary<string, object>;

        object data;
        if(friendsdic.TryGetValue("data", out data)) {
          List<object> datalist = data as List<object>;

          foreach(object o in datalist) {
            Dictionary<string, object> datadic = o as Dictionary<string, object>;
            
            if(datadic != null) {
              FBFriend friend = new FBFriend(datadic);
              this.friendlist.Add(friend);
            }
          }
        }
      }
    }
    // Set even after an error so checkFriends can still finish, with this list left empty.
    this.friendscomplete = true;
    this.checkFriends();
  }

  private void onInvitablesResult(FBResult result) {
    if(result.Error != null) {
      if(debug == true) {
        Debug.Log("FB Invitables result error: " + result.Error);
      }
    }
    else {
      if(debug == true) {
        Debug.Log("FB Invitables result: " + result.Text);
      }

      // Same parsing as onFriendsResult, reading invitable_friends into the invitable list.
      Dictionary<string, object> dic = Json.Deserialize(result.Text) as Dictionary<string, object>;
      
      object name;
      if(dic.TryGetValue("name", out name)) {
        this.loggedinuser = name as string;
      }

      object friends;
      if(dic.TryGetValue("invitable_friends", out friends)) {
        Dictionary<string, object> friendsdic = friends as Dictionary<string, object>;

        object data;
        if(friendsdic.TryGetValue("data", out data)) {
          List<object> datalist = data as List<object>;

          foreach(object o in datalist) {
            Dictionary<string, object> datadic = o as Dictionary<string, object>;
            
            if(datadic != null) {
              FBFriend friend = new FBFriend(datadic);
              this.invitablefriendlist.Add(friend);
            }
          }
        }
      }
    }
    this.invitablescomplete = true;
    this.checkFriends();
  }

  private void checkFriends () {
    // Passes only for whichever reply arrives second; friends come first in allfriendlist, then
    // invitables.
    if(this.friendscomplete == true && this.invitablescomplete == true) {
      this.allfriendlist.AddRange(this.friendlist);
      this.allfriendlist.AddRange(this.invitablefriendlist);

      if(loginlistener != null) {
        loginlistener.FBFriendsComplete();
      }
    }
  }

  /// <summary>
  /// Shared by the feed dialog and both Graph posts; the listener stored last gets the outcome.
  /// </summary>
  private void onShareResult(FBResult result) {
    if(result.Error != null) {
      if(debug == true) {
        Debug.Log("FB share result error: " + result.Error);
      }
      if(sharelistener != null) {
        sharelistener.FBShareFail();
      }
    }
    else {
      if(debug == true) {
        Debug.Log("FB share result " + result.Text);
      }
      if(sharelistener != null) {
        sharelistener.FBShareSuccess();
      }
    }
  }

  /// <summary>
  /// Posts the text as a feed message; when logged out nothing is sent and no listener is called.
  /// </summary>
  private void _Post (string _text, FBShareListener listener) {
    if(FB.IsLoggedIn) {
      this.sharelistener = listener;

      WWWForm form = new WWWForm();
      form.AddField("message",_text);

      FB.API("me/feed",HttpMethod.POST,onShareResult,form);
    }
  }

  private void _PostScreenshot (string _text, string _filename, FBShareListener listener) {    
    if(FB.IsLoggedIn) {
      this.sharelistener = listener;

      // Read synchronously; a missing file throws here before any request is made.
      byte[] localfile = System.IO.File.ReadAllBytes(_filename);

      WWWForm form = new WWWForm();
      form.AddBinaryData("image",localfile);
      form.AddField("caption",_text);

      FB.API("me/photos",HttpMethod.POST,onShareResult,form);
    }
  }

  /// <summary>
  /// Like the file version, but takes the image bytes directly and adds a link field to the form.
  /// </summary>
  private void _PostScreenshot (string _text, byte[] bytes, FBShareListener listener) {
    if(FB.IsLoggedIn) {
      this.sharelistener = listener;
			
			WWWForm form = new WWWForm();
		  form.AddBinaryData("image",bytes);
      form.AddField("caption",_text);
      form.AddField("link", "http://www.tilegame.example");

      FB.API("me/photos",HttpMethod.POST,onShareResult,form);
    }
  }

}
}
