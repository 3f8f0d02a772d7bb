/*
 * Forwards screen views, events, scores and app pause/resume to a GoogleAnalyticsForApps tracker
 * held in ga. Start and the pause handler each create the tracker if it is missing. The screen,
 * event and score calls do nothing until the tracker exists, or when useanalytics is false.
 */
using UnityEngine;
namespace norletia.unity.bakuro {
public class AnalyticsManager : norletia.unity.x.Singleton<AnalyticsManager>
{
    private const string appname    = "Bakuro";
    private const string appid      = "com.example.bakuro";
    private const string analyticsID = "UA-00000000-0";
    private const string appversion = "2.0006";
    private GoogleAnalyticsForApps ga;
    private bool useanalytics   = true;

    public AnalyticsManager () { }

    void Start() { _Start(); }

    void OnApplicationPause(bool pauseStatus) { session(pauseStatus); }

    public void ScreenView(string screen) { _ScreenView(screen); }

    public void score(Model.Level level, int score) { _score(level, score); }

    public void logevent(string category, string action = "", string label = "", int value = 0) { _logEvent(category, action, label, value); }

    private void _Start () {
        if(!useanalytics) { return; }
        if(ga == null) {
            ga = new GoogleAnalyticsForApps(analyticsID, appname, appid, appversion, AnalyticsManager.instance);
        }
    }

    private void _ScreenView(string screen) {
        if(useanalytics && ga != null) { ga.TrackAppview(screen); }
    }

    private void _logEvent(string category, string action = "", string label = "", int value = 0) {
        // TrackEvent receives label before action, the reverse of this method's parameter order.
        if(useanalytics && ga != null) { ga.TrackEvent(category, label, action, value); }
    }

    private void session (bool pause) {
        if(!useanalytics) { return; }
        if(ga == null) {
            ga = new GoogleAnalyticsForApps(analyticsID, appname, appid, appversion, AnalyticsManager.instance);
        }
        // The flag is inverted: resuming (pause false) passes true, and pausing passes false.
        ga.TrackSession(!pause, "Session");
    }

    private void _score(Model.Level level, int score) {
        // The level's string form is the first argument and "Score" the third, with the score as
        // the value.
        if(useanalytics && ga != null) { ga.TrackEvent(string.Empty + level, string.Empty, "Score", score); }
    }
}
}
