/*
 * Shows the welcome dialog once, on first play. Start checks a stored preference and sets a flag,
 * Update opens the dialog once the manager is available and no dialog is up, and willShow lets the
 * achievement view hold back meanwhile.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.sessionm
{
    public class SessionMWelcomeView : Dialog
    {
        private bool firstplay = false;

        public bool willShow()
        {
            return _willShow();
        }

        public void onSessionMPortal()
        {
            DialogClose();
        }

        void Start()
        {
            _Start();
        }

        void Update()
        {
            _Update();
        }

        void _Start()
        {
            // Any non-empty stored value means the game was played before; the stored text itself
            // is never compared.
            string isfirst = PlayerPrefs.GetString("firstPlay");
            if (isfirst == null || isfirst.Length == 0)
            {
                PlayerPrefs.SetString("firstPlay", false.ToString());
                firstplay = true;
            }
        }

        void _Update()
        {
            if (firstplay)
            {
                if (!DUI.activeSelf && SessionMManager.instance.available())
                {
                    firstplay = false;
                    DialogOpen();
                }
            }
        }

        bool _willShow()
        {
            // True both before the dialog opens and while it stays active.
            return firstplay || DUI.activeSelf;
        }
    }
}
