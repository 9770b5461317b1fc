/*
 * Keeps the callback that Initialize is given and runs it each time OnClick is called; before
 * Initialize, or when given null, a click does nothing.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BattleStageDetailsButton : MonoBehaviour {

  public Text labelText;
  public Image bgImage;

  private Action onClick;

  public void Initialize(Action onClick) {
    this.onClick = onClick;
  }

  public void OnClick() {
    if (onClick != null) {
      onClick();
    }
  }
}
