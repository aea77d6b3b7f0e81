/*
 * Starts the application tile badge polling the badge URI that SPCContext supplies, which the
 * system then refreshes every half hour.
 */
using Peldevio.AOI.SPC;
using Windows.UI.Notifications;

namespace Peldevio.AOI.Inspecting
{
    /// <summary>
    /// 磁贴徽章：待检查的 PCB 数量。
    /// </summary>
    static class Notification
    {
        public static void StartUpdate()
        {
            var updater = BadgeUpdateManager.CreateBadgeUpdaterForApplication();
            updater.StartPeriodicUpdate(SPCContext.GetAvailablesBadgeUri(), PeriodicUpdateRecurrence.HalfHour);
        }
    }
}
