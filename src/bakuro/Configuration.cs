/*
 * Singleton holding run settings that decides at Awake and on each resume whether the game runs
 * offline. Awake checks reachability unless offline is already set. Resuming resets offline to
 * false and checks again, so an offline flag set by hand lasts only until the first resume. When
 * debug, verbose or offline is on at Start, a pink sphere named WARNING is placed in the scene.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.bakuro {
public class Configuration : Singleton<Configuration>
{
    public bool requireWiFiConnection = false;
    public bool offline = false;
    public bool debug = false;
    public bool verbose = false;

    public Configuration () { }

    public override void Awake () {
        base.Awake();
        _Awake();
    }

    void Start() { _Start(); }

    void OnApplicationPause (bool pause) { _OnApplicationPause(pause); }

    private void _Awake () {
        if(!offline) { verifyServiceConditions(); }
    }

    private void _Start () {
        bool warning = debug || verbose || offline;
        if(warning) {
            GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            go.name = "WARNING";
            go.transform.position = new Vector3(-0.2f, 13.0f, -11.0f);
            go.renderer.material.color = new Color(1.0f, 0.0f, 0.5f);
        }
    }

    private void _OnApplicationPause (bool pause) {
        if(!pause ) {
            offline = false;
            verifyServiceConditions();
        }
    }

    private void verifyServiceConditions () {
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            offline = true;
            return;
        }
        // With requireWiFiConnection set, any link other than local area network, such as carrier
        // data, counts as offline.
        if(requireWiFiConnection && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
            offline = true;
            return;
        }
    }
}
}
