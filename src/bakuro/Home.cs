/*
 * Runs the home screen: starts music and SKU fetching, logs a first-launch install event once, and
 * routes menu buttons to dialogs or scene loads.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.bakuro
{
public class Home : MonoBehaviour {	  
	public OptionMenu optionsDlg;	
	public GameObject playDlg;	
	public Dialog sessionMIntro;
	public GameObject sessionMButton;
	
	// Use this for initialization
	void Start () {
		_Start();
	}
	
	// Update is called once per frame
	void Update () {
		_Update();
	}
	
//	###################
//	#### Callbacks ####
//	###################	
	public void onStart()
	{
		playDlg.SetActive(true);	
	}

	
	public void onL1Easy()
	{
		_onL1Easy();
	}
	
	public void onL2Medium()
	{
		_onL2Medium();
	}
	
	public void onL3Hard()
	{
		_onL3Hard();
	}

	
	public void onPlayDlgClose()
	{
		playDlg.SetActive(false);
	}
	
	
	public void onOptions()
	{
		_onOptions();	
	}

	public void onMoreFromNorletia()
	{
		_onMoreFromNorletia();
	}
	
	public void onSessionMPortal()
	{
		Singleton<norletia.unity.sessionm.SessionMManager>.instance.showPortal();	
	}

//	###################
//	#### Intern #######
//	###################

	private void _Start()
	{
	
		SFX.instance.playMusic();
		
		Singleton<SKUManager>.instance.fetchSKUs();
		
		// Invoke looks checkFirst up by name one second later, so renaming that method silently
		// stops the first-launch check.
		Invoke("checkFirst", 1.0f);
	}
	
	
	private void checkFirst()
	{
		string firstlaunch = PlayerPrefs.GetString("first_launch");
		// A missing key yields an empty string, which is not "yes", so the first run sets the flag
		// and logs the install event once.
		if (firstlaunch == null || !firstlaunch.Equals("yes"))
		{
			PlayerPrefs.SetString("first_launch", "yes");	
			FB.ActivateApp();
			Singleton<AnalyticsManager>.instance.logevent("Install", string.Empty, "fresh_install", 0);
		}
		
	}
	
	private void _Update()
	{

		// Escape is also what the Android back button reports, so back quits the app from this
		// screen.
		if (Input.GetKeyDown (KeyCode.Escape)) {	
			Application.Quit();
		}
		
		// Re-evaluated every frame, so the button appears or hides as soon as SessionMManager's
		// availability changes.
		sessionMButton.SetActive(Singleton<norletia.unity.sessionm.SessionMManager>.instance.available());
	}
	
	
	private void _onL1Easy()
	{
		// The chosen level is stored on Model before loading, so it is already set when the new
		// scene starts.
		Model.instance.level = Model.Level.EASY;
		Application.LoadLevel("L1Easy");
	}
	
	private void _onL2Medium()
	{
		Model.instance.level = Model.Level.MEDIUM;
		Application.LoadLevel("L2Medium");
	}
	
	private void _onL3Hard()
	{
		Model.instance.level = Model.Level.HARD;
		Application.LoadLevel("L3Hard");
	}

	
	private void _onOptions()
	{
		optionsDlg.DialogOpen();
	}

	private void _onMoreFromNorletia()
	{
		Application.LoadLevel("MFJ");
	}
	


	
}
}
