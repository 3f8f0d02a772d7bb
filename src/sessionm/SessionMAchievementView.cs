/*
 * Presents queued achievements in a dialog. Each frame, when the welcome view will not show and
 * the dialog is closed, it pulls the next achievement from the manager, fills the name and points
 * meshes, opens the dialog and reports the presentation. Claiming and closing report back to the
 * SessionM instance.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.sessionm
{
    public class SessionMAchievementView : Dialog
    {
        public UnityEngine.TextMesh nameMesh;
        public UnityEngine.TextMesh pointsMesh;
        public SessionMWelcomeView welcome;

        public void showAchievement(IAchievementData achievement)
        {
            _showAchievement(achievement);
        }

        public void onclaimAchievement()
        {
            _claimAchievement();
        }

        public override void onDialogClose()
        {
            // Returns early when the dialog is not active, so no dismissal is reported and the
            // base close is skipped.
            if (!DUI.activeSelf)
            {
                return;
            }
            SessionM.GetInstance().NotifyDismissed();
            base.onDialogClose();
        }

        void Update()
        {
            _Update();
        }

        void _Update()
        {
            // Achievements wait while the welcome dialog is pending or open, so the two are not
            // shown together; a null welcome reference means there is nothing to wait for.
            if (welcome == null || !welcome.willShow())
            {
                if (!DUI.activeSelf)
                {
                    IAchievementData achievement = SessionMManager.instance.getAchievement();
                    if (achievement != null)
                    {
                        _showAchievement(achievement);
                    }
                }
            }
        }

        void _showAchievement(IAchievementData achievement)
        {
            nameMesh.text = achievement.GetName();
            // For example, a value of 50 displays as "+50 mPOINTS".
            pointsMesh.text = "+" + achievement.GetMpointValue() + " mPOINTS";
            DialogOpen();
            SessionM.GetInstance().NotifyPresented();
        }

        void _claimAchievement()
        {
            SessionM.GetInstance().NotifyClaimed();
            DialogClose();
        }
    }
}
