/*
 * Shows and hides the DUI object; DialogClose and onDialogClose both deactivate it, and subclasses
 * may override any of the three.
 */
using UnityEngine;

namespace norletia.unity
{
	public class Dialog : MonoBehaviour
	{
		public GameObject DUI;


		private void Start()
		{
		}
		
		public virtual void DialogOpen()
		{
			DUI.SetActive(true);
		}

		public virtual void DialogClose()
		{
			DUI.SetActive(false);
		}

		public virtual void onDialogClose()
		{
			DUI.SetActive(false);
		}
		
	}
}
