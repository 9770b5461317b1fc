/*
 * A UI overlay that shows the player's active and total play time for about five seconds through
 * the ShowTimers coroutine, along with a boost label and touch area. Update keeps a click window:
 * once a click is counted, a timer runs, and after more than two seconds both the count and the
 * timer reset. The touch area starts hidden, and the coroutine hides it again at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShowPlayerTimers : MonoBehaviour
{
  
  public Main main;
  public Image BG;
  public Image border;
  public Text totalTimeText;
  public Text activeTimeText;
  public Text boostText;
  public GameObject boostTouchArea;

  private float timeSinceFirstClick = 0f;
  private int totalClicks = 0;
  private bool timersVisible = false;
  private int boosts = 0;
  private bool boostEnabled = false;
  private float[] boostSpeeds = new[] {1f, 50f, 100f, 200f};
  
  // Start is called before the first frame update
  void Start() {
    boostTouchArea.gameObject.SetActive(false);
  }

    // Update is called once per frame
  private void Update() {
    // The timer runs only while at least one click is counted, so counted clicks must fall within
    // two seconds of the first.
    if (totalClicks > 0) {
      timeSinceFirstClick += Time.deltaTime;
    }

    if (timeSinceFirstClick > 2f) {
      totalClicks = 0;
	  timeSinceFirstClick = 0f;
    }
  }

  public void OnClick()
  {
  }

  public void OnHold() {
  }

  public void OnRelease() {
  }

  /// <summary>
  /// Each frame it rewrites the texts from Main's second counts, truncated to whole seconds and
  /// shown as a TimeSpan, so 3725.9 appears as 01:02:05. The loop keeps the elements visible until
  /// about five seconds of frame time have passed, then hides them all and clears timersVisible.
  /// </summary>
  private IEnumerator ShowTimers()
  {
    float timeToShow = 5f;
    while (timeToShow >= 0)
    {
      activeTimeText.text = $"ACTIVE TIME: {new System.TimeSpan(0, 0, (int) main.playerActiveTime)}";
      totalTimeText.text = $"TOTAL TIME: {new System.TimeSpan(0, 0, (int) main.playerTotalTime)}";
      activeTimeText.gameObject.SetActive(true);
      totalTimeText.gameObject.SetActive(true);
      BG.gameObject.SetActive(true);
      border.gameObject.SetActive(true);
      // The boost label shows only after at least one boost.
      boostText.gameObject.SetActive(boosts > 0);
      timeToShow -= Time.deltaTime;
      yield return null;
    }

    timersVisible = false;
    activeTimeText.gameObject.SetActive(false);
    totalTimeText.gameObject.SetActive(false);
    BG.gameObject.SetActive(false);
    border.gameObject.SetActive(false);
    boostText.gameObject.SetActive(false);
    boostTouchArea.gameObject.SetActive(false);
  }

}
