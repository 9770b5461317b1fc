/*
 * Shows queued notifications one at a time. When idle, Update asks NotificationManager for the
 * next message, then starts the show animation and a countdown from the message's duration. When
 * the countdown reaches zero, it fires the reverse animation and sound once. OnAnimationComplete
 * clears the message and hides the body, and only then can Update pull the next message.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanelView : MonoBehaviour
{
    const float NOTIFICATION_DISPLAY_TIME = 2.0f;

    public Animator animator;
    public Text notificationText;
    public GameObject notificationBody;
    public Image bgImage;
    public Image borderImage;
    public Text closeText;

    private float hideTimer = 0;
    private bool reverseAnimActive = false;
    private NotificationMessage currentMessage;

    void StartAnimation()
    {
        // StartAnimation is only called with a message set, so the 2-second constant applies only
        // if it is reached without one.
        hideTimer = currentMessage != null ? currentMessage.duration : NOTIFICATION_DISPLAY_TIME;
        reverseAnimActive = false;

        notificationBody.SetActive(true);
        animator.SetTrigger("Animate");
        AudioController.PlaySound("Notification", false);
    }

    void Update()
    {
        if (currentMessage == null)
        {
            currentMessage = NotificationManager.GetInstance().NextMessage();

            if (currentMessage != null)
            {
                StartAnimation();
                notificationText.text = currentMessage.message;
            }
        }

        if (currentMessage != null)
        {
            // reverseAnimActive makes the reverse trigger and sound fire once per message while
            // waiting for OnAnimationComplete.
            if (hideTimer <= 0f && !reverseAnimActive)
            {
                AudioController.PlaySound("RevNotification", false);
                animator.SetTrigger("ReverseAnimate");
                reverseAnimActive = true;
            }
            else if (hideTimer > 0f)
            {
                hideTimer -= Time.deltaTime;
            }
        }
    }

    public void OnAnimationComplete()
    {
        currentMessage = null;
        notificationBody.SetActive(false);
    }

    public void SkipAnimation()
    {
        // Zeroing the timer makes the next Update start the reverse animation early. Once the
        // timer is already at zero, calling this again does nothing.
        if (hideTimer > 0)
        {
            hideTimer = 0;
        }
    }

    public void SetColor(Color bgColor, Color borderColor, Color textColor)
    {
        bgImage.color = bgColor;
        borderImage.color = borderColor;
        closeText.color = textColor;
        notificationText.color = textColor;
    }
}
