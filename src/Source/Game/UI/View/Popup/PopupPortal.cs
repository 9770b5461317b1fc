/*
 * Hosts one popup at a time over an overlay. SetAsPopup records the popup, enables this object's
 * Image as the overlay, moves the popup under this transform and shows it. HidePopup hides the
 * recorded popup, disables the overlay and plays a click. Both paths call GetComponent<Image>, so
 * this object needs an Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupPortal : MonoBehaviour
{
    public GameObject activePopup;

    public void SetActivePopup(GameObject popup)
    {
        this.activePopup = popup;
    }

    public void HidePopup()
    {
        // With no recorded popup, only the overlay is turned off.
        if (activePopup != null)
        {
            activePopup.SetActive(false);
        }

        Image img = GetComponent<Image>();
        img.enabled = false;
        AudioController.PlayAndDestroy("ClickSound", 0.2f);
    }

    public void SetAsPopup(GameObject popup)
    {
        SetActivePopup(popup);
        EnableOverlay();

        // Passing false keeps the popup's local position, rotation and scale rather than its world
        // placement.
        popup.transform.SetParent(transform, false);
        popup.SetActive(true);
    }

    public void EnableOverlay()
    {
        Image img = GetComponent<Image>();
        img.enabled = true;
    }
}
