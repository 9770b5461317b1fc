/*
 * Keeps a first-in, first-out queue of notification messages behind a lazily created shared
 * instance. AddMessage appends a message with its display duration, which defaults to seven
 * seconds and skips empty text. NextMessage removes and returns the oldest message, or null when
 * the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class NotificationManager {
    private const float NOTIFICATION_DISPLAY_TIME = 7f;
    private List<NotificationMessage> notificationMessages;
    private static NotificationManager instance;

    public NotificationManager() {
        notificationMessages = new List<NotificationMessage>();
    }

    public static NotificationManager GetInstance() {
        if (instance == null) {
            instance = new NotificationManager();
        }
        return instance;
    }

    public void AddMessage(string message, float duration = NOTIFICATION_DISPLAY_TIME) {
        if (message != string.Empty) {
            notificationMessages.Add(new NotificationMessage(message, duration));
        }
    }

    public NotificationMessage NextMessage() {
        if (notificationMessages.Count > 0) {
            NotificationMessage result = notificationMessages[0];
            notificationMessages.Remove(result);
            return result;
        }
        return null;
    }
}
