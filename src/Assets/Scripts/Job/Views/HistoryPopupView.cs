/*
 * Shows a popup listing text lines. ShowHistoryPopup moves this object under the popup portal,
 * enables the portal's Image, and rebuilds the list. Each rebuild destroys the previous lines and
 * creates one prefab instance per string, stacked downward with 20-unit gaps. It then sets the
 * scroll content height to fit. Initialize must be called first, because it creates the list the
 * rebuild uses and hides the popup and the example line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HistoryPopupView : MonoBehaviour
{
    public GameObject unlockLinePrefab;
    public GameObject unlockLineExample;
    public GameObject contentSection;
    public PopupPortal popupPortal;
    public RectTransform contentTransform;

    public Image bgImage;

    public static Color lineTextColor = new Color(53f/255f, 53f/255f, 53f/255f);

    private List<GameObject> storedLines;

    public List<GameObject> StoredLines { get { return storedLines; } }

    
    public void Initialize()
    {
        storedLines = new List<GameObject>();
        gameObject.SetActive(false);
        unlockLineExample.SetActive(false);
    }

    public void ShowHistoryPopup(string[] lines)
    {
        popupPortal.activePopup = gameObject;
        // The true argument keeps the popup's world position when it is moved under the portal.
        transform.SetParent(popupPortal.transform, true);
        gameObject.SetActive(true);

        popupPortal.GetComponent<Image>().enabled = true;

        CreateLines(lines);

        AudioController.PlaySound("ClickSound");
    }

    private void CreateLines(string[] lines)
    {
        // Old lines are destroyed and the list is cleared before new lines are added, so
        // storedLines only ever holds the current set.
        for (var lineIndex = 0; lineIndex < storedLines.Count; ++lineIndex)
        {
            GameObject line = storedLines[lineIndex];
            Destroy(line);
        }

        storedLines.Clear();

        for (var lineIndex = 0; lineIndex < lines.Length; ++lineIndex)
        {
            string line = lines[lineIndex];

            GameObject go = Instantiate(unlockLinePrefab);
            ContentSizeFitter contentSizeFitter = go.GetComponent<ContentSizeFitter>();
            contentSizeFitter.SetLayoutVertical();

            go.transform.SetParent(contentSection.transform, false);

            var text = go.GetComponent<Text>();
            text.text = line;
            text.color = lineTextColor;

            // The first line has nothing above it. It points at its own transform only to fill the
            // variable, because both values below become 0 for it.
            GameObject lineAbove = lineIndex > 0 ? storedLines[lineIndex - 1] : null;
            RectTransform lineAboveTransform;
            RectTransform lineTransform = go.transform as RectTransform;

            if (lineAbove != null)
            {
                lineAboveTransform = lineAbove.transform as RectTransform;
            }
            else
            {
                lineAboveTransform = lineTransform;
            }

            var previousLinePosition = lineAbove == null ? 0f : lineAboveTransform.anchoredPosition.y;
            var lineHeight = lineAbove == null ? 0f : lineAboveTransform.rect.height;

            // Each line is placed 20 units below the bottom of the line above. For example, the
            // first line goes to y = -20, and if it is 30 tall, the second goes to -20 - 30 - 20 =
            // -70.
            lineTransform.anchoredPosition = new Vector2(lineTransform.anchoredPosition.x, previousLinePosition - lineHeight - 20f);

            // The fitter runs again after the text is set, so the height the next line reads from
            // this rect reflects this line's text.
            contentSizeFitter.SetLayoutVertical();

            storedLines.Add(go);
        }

        // An empty array leaves the content height as it was.
        if (storedLines.Count > 0)
        {
            var lastLineTransform = storedLines[storedLines.Count-1].transform as RectTransform;
            // Content height is the depth of the last line's position plus 60, for example 130
            // when the last line is at -70.
            contentTransform.sizeDelta = new Vector2(contentTransform.sizeDelta.x, (-1f * lastLineTransform.anchoredPosition.y) + 60f);
        }
    }
}
