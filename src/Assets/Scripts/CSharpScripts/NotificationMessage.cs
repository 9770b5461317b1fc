/// <summary>
/// Plain holder of a message text and a float duration, both publicly writable.
/// </summary>
public class NotificationMessage {
    public string message;
    public float duration;

    public NotificationMessage(string message, float duration) {
        this.message = message;
        this.duration = duration;
    }
}
