/*
 * Builds a scrolling list of log lines. AddLogs turns each non-empty message into a Text from the
 * prefab, appends it to a linked list, counts it in lastLogTotal and marks positions dirty. Update
 * also marks them dirty when the scroll container's height changes, and it snaps the scroll to the
 * bottom. LateUpdate then lays out at most once per frame. The overlay image is placed at the
 * first new message and can be faded out by a coroutine. StopLogAnims sets the new-message count
 * back to zero and restores the overlay to full opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Extensions;

public class LogView : MonoBehaviour
{
    [HideInInspector]
    public LinkedList<Text> logMessages;

    public RectTransform rootCanvas;
    public RectTransform contentRect;
    public GameObject exampleLogMessagePrefab;
    public GameObject logMessagePrefab;
    public Color logMessageColor = Color.black;

    public Image logOverlay;

    public Font boldFont;
    public Font regularFont;

    private int lastLogTotal = 0;
	
	public RectTransform scrollContainer;
	public RectTransform canvas;
	public float containerHeight;
    public bool dirtyPositionFlag = false;
	
	void OnEnable()
	{
		// The y position is max(0, content height - canvas height). Content 1200 tall in an 800
		// canvas scrolls to 400; content shorter than the canvas stays at 0.
		scrollContainer.anchoredPosition = new Vector2(scrollContainer.anchoredPosition.x, Mathf.Max(0, scrollContainer.sizeDelta.y - canvas.sizeDelta.y));
		containerHeight = scrollContainer.sizeDelta.y;
	}
	
	void OnDisable()
	{
		StopLogAnims();
	}

    /*
     * Public
     * */

    public void AddLogs(List<string> messages)
    {
        if (logMessages == null)
        {
            logMessages = new LinkedList<Text>();
        }

        // One time hide of example log
        if (logMessages.Count <= 0 && messages.Count > 0)
        {
            exampleLogMessagePrefab.SetActive(false);
        }

        for (int i = 0; i < messages.Count; i++)
        {
            string message = messages[i];

            if(string.IsNullOrEmpty(message))
            {
                continue;
            }

            GameObject g = Instantiate(logMessagePrefab);
            // The count is taken before the message is added, so names start at "Log Message 1".
            g.name = "Log Message " + (logMessages.Count + 1);

            g.transform.SetParent(transform, false);
            Text t = g.GetComponent<Text>();
            t.color = logMessageColor;
            t.text = message;

            logMessages.AddLast(t);
            ++lastLogTotal;
        }

        // This checks the raw message count, so a batch of only empty strings still marks
        // positions dirty.
        if(messages.Count > 0)
        {
            dirtyPositionFlag = true;
        }
    }

    void Update()
    {
        if (scrollContainer.sizeDelta.y != containerHeight)
        {
            scrollContainer.anchoredPosition = new Vector2(scrollContainer.anchoredPosition.x, Mathf.Max(0, scrollContainer.sizeDelta.y - canvas.sizeDelta.y));
            containerHeight = scrollContainer.sizeDelta.y;
            dirtyPositionFlag = true;
        }
    }

	void LateUpdate()
    {
        if (dirtyPositionFlag)
        {
            UpdateLogPositions();
            dirtyPositionFlag = false;
        }
	}

    public void StopLogAnims()
    {
        lastLogTotal = 0;
        var c = logOverlay.color;
        logOverlay.color = new Color(c.r, c.g, c.b, 1f);
    }

    public void FadeOutOverlay()
    {
        StartCoroutine(FadeOverlayCoroutine());
    }

    private IEnumerator FadeOverlayCoroutine()
    {
        // Fade out to rest of log list
        while (logOverlay.color.a > 0)
        {
            var currentColor = logOverlay.color;
            logOverlay.color = new Color(currentColor.r, currentColor.g, currentColor.b,
                currentColor.a = currentColor.a - Time.deltaTime);
            yield return null;
        }

        logOverlay.gameObject.SetActive(false);
    }

    public void UpdateLogPositions()
    {
        RectTransform overlayRect = logOverlay.gameObject.GetRectTransform();
        int i = 0;
        float logHeight = 0;

        var cNode = logMessages.First;
        bool firstNew = false;

        while (cNode != null)
        {
            // Correct position for current message
            RectTransform currentTransform = cNode.Value.transform as RectTransform;

            if (cNode != logMessages.First)
            {
                Text t = cNode.Previous.Value;
                RectTransform tRect = t.transform as RectTransform;

                // Offset y here to place above and outside of view box
                var dist = Mathf.Abs(tRect.anchoredPosition.y) + Mathf.Abs(tRect.rect.height) + 50.0f;
                // Each message goes below the previous one: its distance is |previous y| +
                // previous height + 50. A previous message at -100 that is 40 tall puts this one
                // at -190.
                currentTransform.anchoredPosition = new Vector2(currentTransform.anchoredPosition.x, -dist);
            }
            else
            {
                // Offset y here to place the first message at the top of the
                // content rect
                currentTransform.anchoredPosition = new Vector2(currentTransform.anchoredPosition.x, 0);
            }

            // Just placed on screen
            if (i > (logMessages.Count - 1) - lastLogTotal)
            {
                // Only the newest lastLogTotal entries reach here: with 5 messages and 2 new, i >
                // 2 picks indices 3 and 4. The flag makes only the first of them move the overlay.
                if (!firstNew)
                {
                    // Have to position scroll original from prefab at offset
                    logOverlay.gameObject.SetActive(true);
                    // The overlay is placed right after sibling index i so it draws above that
                    // message.
                    logOverlay.transform.SetSiblingIndex(i + 1);
                    overlayRect.SetAnchoredPositionY(currentTransform.anchoredPosition.y);
                    firstNew = true;
                }
            }
            else
            {
                logHeight += currentTransform.rect.height;
                // Older messages come first, so the overlay is switched off here and turned back
                // on at the first new message. With no new messages it stays hidden.
                logOverlay.gameObject.SetActive(false);
            }

            ++i;
            cNode = cNode.Next;
        }
    }
}
