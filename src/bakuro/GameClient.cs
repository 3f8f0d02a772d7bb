/*
 * Fetches game status, a puzzle by id and a subject as JSON over HTTP, parses each, and reports
 * the result through a Callback. Each public method only starts a coroutine on this component, so
 * results arrive on later frames, never during the call. Each coroutine is gated by a static flag;
 * when the flag is off, no request is made and a default or null result is reported at once. The
 * completed overloads are the only place where results reach the callback.
 */
using UnityEngine;
using System.Collections;

namespace norletia.unity.bakuro
{
public class GameClient : MonoBehaviour
{
	private static readonly bool subjectenabled;
	private static readonly bool puzzleenabled;
	private static readonly bool statusenabled;
	
	public static GameClient instance = null;	
	
	public GameClient()
	{
		instance = this;
	}
	
//	###################
//	#### Interfaces ###
//	###################
	public interface Callback
	{
		void onCompleted(GameClient gameclient, Status status);
		void onCompleted(GameClient gameclient, Puzzle puzzle);
		void onCompleted(GameClient gameclient, Subject subject);
		void onFailed(GameClient gameclient);		
	}	
	
	public void status(Callback callback)
	{
		StartCoroutine(coStatus(callback));
	}
	
	public void puzzle(Callback callback, uint id)
	{
		StartCoroutine(coPuzzle(callback, id));
	}
	
	public void subject(Callback callback)
	{
		StartCoroutine(coSubject(callback));		
	}
	
//	#####################
//	#### Coroutines #####
//	#####################		
	private IEnumerator coStatus(Callback callback) {

		Status status = null;
	
		// When statusenabled is false, no request is sent and a Status reporting zero puzzles is
		// delivered instead.
		if (statusenabled)
		{
			string url = Bakuro.service(false) + "status";

			WWW www = new WWW(url);
			
			// Resumes once the download finishes; on a network error or a parse UnityException the
			// coroutine ends without calling the callback at all.
			yield return www;
			
			if (string.IsNullOrEmpty(www.error))
			{
				try {
					string json = www.text;
					JSONObject jsonObject = new JSONObject(json);
					status = Status.parse(jsonObject);
				}
				catch (UnityException x)
				{
					Debug.Log(x);
					yield break;
				}
			}

			else
				yield break;			
		}
		else
		{
			status = new Status();
			status.numpuzzles = (uint)0;
		}

		completed(callback, status);
	}
	
	
	private IEnumerator coPuzzle(Callback callback, uint id) {

		Puzzle puzzle = null;	
		
		if (puzzleenabled)
		{
			// For id 7 this requests the service base plus "puzzle?id=7".
			string url = Bakuro.service(false) + "puzzle?id=" + id; 

			WWW www = new WWW(url);
			
			yield return www;
			
			if (string.IsNullOrEmpty(www.error))
			{
				try {
				
					string json = www.text;
					JSONObject jsonObject = new JSONObject(json);
					puzzle = Puzzle.parse(jsonObject);
					
				}
				catch (UnityException x)
				{
					Debug.Log(x);
					yield break;
				}
			}
			else
				yield break;			
		}
		
		// Reached with a null puzzle when puzzleenabled is false; the callback still receives
		// onCompleted, not onFailed.
		completed(callback, puzzle);		
	}
	
	
	private IEnumerator coSubject(Callback callback) {

		Subject subject = null;	
		
		if (subjectenabled)
		{
			string url = "http://subjects.example/imagine/v1/fetch";

			WWW www = new WWW(url);
			
			yield return www;
			
			if (string.IsNullOrEmpty(www.error))
			{
				try {
				
					string json = www.text;
					JSONObject jsonObject = new JSONObject(json);
					// The subject is parsed from the response's "imaginary" field, not from the
					// top-level object.
					jsonObject = jsonObject.GetField("imaginary");
					subject = Subject.parse(jsonObject);
					
				}
				catch (UnityException x)
				{
					Debug.Log(x);
					yield break;
				}
			}
			else
				yield break;			
		}
		
		completed(callback, subject);		
	}
	
	
	private void completed(Callback callback, Status status) {
		// onFailed is chosen only when status is null; with no callback the result is dropped.
		if (callback == null) return;
		if (status != null)
			callback.onCompleted(this, status);
		else
			callback.onFailed(this);			
	}
	
	private void completed(Callback callback, Puzzle puzzle) {
		if (callback == null) return;
		callback.onCompleted(this, puzzle);
	}
	
	
	private void completed(Callback callback, Subject subject) {
		if (callback == null) return;
		callback.onCompleted(this, subject);
	}	
	
}
}
