using UnityEngine;
using System;

public interface SENotificationInterface
{	
    /// <summary>
    /// Locals the notification at UTC time.
    /// </summary>
    /// <returns>The notification at UTC time.</returns>
    /// <param name="utcTime">Utc time. Use System.DateTime.UtcNow</param>
    /// <param name="title">Title.</param>
    /// <param name="message">Message.</param>
    /// <param name="type">Local Notification Type</param>
	void LocalNotificationAtUTCTime(DateTime utcTime, string title, string message, enLOCAL_NOTIFICATION_TYPE type);
	
    /// <summary>
    /// Removes all notification.
    /// </summary>
	void RemoveAllNotification();
	
    /// <summary>
    /// Gets the push notification.
    /// </summary>
    /// <returns>Array of Notification</returns>
	SEPushNotification[] getPushNotification();
}
