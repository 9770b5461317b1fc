using Game.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays out one button per skill in rows of SkillsPerRow, spread over the width of the parent,
/// with RowSpacing between the rows. buttons[i] is the button of skill i (null where there is none).
/// </summary>
public abstract class BattleSkillsCollectionView<TButton, TModel> : MonoBehaviour where TButton : MonoBehaviour {
  protected List<TButton> buttons;

  protected abstract int SkillsPerRow { get; }

  protected abstract float RowSpacing { get; }

  protected abstract string ButtonObjName { get; }

  protected abstract GameObject ButtonPrefab { get; }

  protected void Initialize() {
    if (buttons != null) {
      for (int i = 0; i < buttons.Count; i++) {
        if (buttons[i] != null) Destroy(buttons[i].gameObject);
      }
    }
    buttons = new List<TButton>();
  }

  protected void InitializeButton(Action<TButton, TModel, int> initialize,
                                  TModel model,
                                  Transform parent,
                                  int index) {
    TButton button = ButtonPrefab.InstantiatePrefab<TButton>(ButtonObjName + " " + (index + 1), parent);
    PositionButton(button.gameObject.GetRectTransform(), parent.gameObject.GetRectTransform(), index);
    initialize(button, model, index);
    buttons.Add(button);
  }

  void PositionButton(RectTransform buttonRT, RectTransform parentRT, int index) {
    int column = index % SkillsPerRow;
    int row = index / SkillsPerRow;
    float columnWidth = parentRT.rect.width / SkillsPerRow;

    buttonRT.SetAnchoredPositionX(column * columnWidth);
    buttonRT.SetAnchoredPositionY(-row * (buttonRT.rect.height + RowSpacing));
  }
}
