/*
 * Keeps a badge in step with the unclaimed achievement count by polling the SessionM instance each
 * frame, capping the count and hiding the icon and text when it is zero or less.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.sessionm
{
	public class SessionMBadgeButton : MonoBehaviour
    {
        public UnityEngine.TextMesh badgeMesh;
        public UnityEngine.SpriteRenderer badgeIcon;

        void Update()
        {
            _Update();
        }

        void _Update()
        {
            int badges = SessionM.GetInstance().GetUnclaimedAchievementCount();
            // Capping keeps the label to two digits, so 150 shows as 99.
            if (badges > 99)
            {
                badges = 99;
            }
            setBadge(badges);
        }

        void setBadge(int count)
        {
            if (count > 0)
            {
                badgeIcon.enabled = true;
                badgeMesh.text = count.ToString();
            }
            else
            {
                badgeIcon.enabled = false;
                badgeMesh.text = string.Empty;
            }
        }
    }
}
