/*
 * Builds a stage details panel from prefabs and keeps it in step with the player's progress on
 * that stage. Initialize instantiates the header, progress, opponents, battle result and three
 * text children under contentContainer and fills them from the stage data and progress item. It
 * then records the progress item's Id and sizes the window for the last battle result. UpdateView
 * redraws only when it receives a progress item with a different Id from the last one recorded, so
 * a changed item that keeps the same Id leaves the panel as it was. SetColor relies on the
 * children that Initialize creates.
 */
using Game.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BattleStageDetailsView : MonoBehaviour {
  private const string HEADER_GAME_OBJECT_NAME     = "DetailsHeader";
  private const string PROGRESS_GAME_OBJECT_NAME   = "DetailsProgress";
  private const string DESCRIPTION_GAME_OBJECT_NAME = "DetailsDescription";
  private const string OPPONENT_GAME_OBJECT_NAME   = "DetailsOpponents";
  private const string BOSS_GAME_OBJECT_NAME       = "DetailsBoss";
  private const string BOSS_DROP_GAME_OBJECT_NAME  = "DetailsBossDrop";
  private const string BATTLE_RESULT_GAME_OBJECT_NAME = "DetailsBattleResult";

  private const string MYSTERY_BOSS_TEXT = "???";

  private const float WINDOW_HEIGHT_EXPANSION_UNIT  = 28f;
  private const float WINDOW_HEIGHT_EXPANSION_BOTTOM_PADDING = 25f;
  private const float DEFAULT_WINDOW_HEIGHT = 600f;
  private const int EXPAND_WINDOW_RESULT_SIZE_THRESHOLD = 3; // extra items before window expands, by new size of WINDOW_HEIGHT_EXPANSION_UNIT

  public GameObject headerPrefab;
  public GameObject progressPrefab;
  public GameObject descriptionPrefab;
  public GameObject bossPrefab;
  public GameObject bossDropPrefab;
  public GameObject opponentsPrefab;
  public GameObject battleResultPrefab;
  public GameObject contentContainer;
  public Image bgImage;

  private BattleStageDetailsHeader header;
  private BattleStageDetailsProgress progress;
  private BattleStageDetailsOpponents opponents;
  private BattleStageDetailsBattleResult battleResult;
  private Text bossText;
  private Text bossDropText;
  private Text descriptionText;

  /// <summary>
  /// Id of the progress item last shown; StageProgressChanged compares against it to decide whether
  /// UpdateView does any work.
  /// </summary>
  private string lastStageProgressId;

  public void Initialize(BattleStageData stageData, Game.Battle.PlayerStageProgressItem stageProgress) {
    InitializeChildren(stageData, stageProgress);
    UpdateIdForStageProgress(stageProgress);
    ResizeWindowForBattleResult(stageProgress);
  }

  public void UpdateView(BattleStageData stageData, Game.Battle.PlayerStageProgressItem stageProgress) {
    if (StageProgressChanged(stageProgress)) {
      // The header (cost and name) and the description are written only in Initialize and are not
      // refreshed here.
      progress.UpdateView(stageProgress.Completions, stageData.totalWinsToBoss);
      opponents.UpdateView(stageData.opponents, stageProgress);
      battleResult.UpdateView(stageProgress);

      // Stores the new Id first, so repeated calls with the same progress item do nothing until a
      // different one arrives.
      UpdateIdForStageProgress(stageProgress);
      ResizeWindowForBattleResult(stageProgress);

      bossText.text = CreateBossText(stageData.boss.opponent.displayName, stageProgress.IsBossKnown);
      bossDropText.text = CreateBossDropText(stageData.boss.opponent);
    }
  }

  public void SetColor(Color bgColor, Color progressBgColor, Color textColor, Color altTextColor) {
    bgImage.color = bgColor;
    descriptionText.color = textColor;

    progress.SetColor(progressBgColor, textColor);
    opponents.SetColor(textColor);
    battleResult.SetColor(textColor, altTextColor);
  }

  private void InitializeChildren(BattleStageData stageData, Game.Battle.PlayerStageProgressItem stageProgress) {
    InstantiateChildren();

    string cost = CreateCostText(stageData.cost, stageData.costResource);
    header.Initialize(cost, stageData.displayName);
    progress.Initialize(stageProgress.Completions, stageData.totalWinsToBoss);
    opponents.Initialize(stageData.opponents, stageProgress);
    battleResult.Initialize(stageProgress);

    descriptionText.text = stageData.stageDescription;
    bossText.text = CreateBossText(stageData.boss.opponent.displayName, stageProgress.IsBossKnown);
    bossDropText.text = CreateBossDropText(stageData.boss.opponent);
  }

  private void InstantiateChildren() {
    header = InstantiateChild<BattleStageDetailsHeader>(headerPrefab, HEADER_GAME_OBJECT_NAME);
    progress = InstantiateChild<BattleStageDetailsProgress>(progressPrefab, PROGRESS_GAME_OBJECT_NAME);
    opponents = InstantiateChild<BattleStageDetailsOpponents>(opponentsPrefab, OPPONENT_GAME_OBJECT_NAME);
    battleResult = InstantiateChild<BattleStageDetailsBattleResult>(battleResultPrefab, BATTLE_RESULT_GAME_OBJECT_NAME);

    bossDropText = InstantiateChild<Text>(bossDropPrefab, BOSS_DROP_GAME_OBJECT_NAME);
    bossText = InstantiateChild<Text>(bossPrefab, BOSS_GAME_OBJECT_NAME);
    descriptionText = InstantiateChild<Text>(descriptionPrefab, DESCRIPTION_GAME_OBJECT_NAME);
  }

  private T InstantiateChild<T>(GameObject prefab, string objName) where T : MonoBehaviour {
    // Passing false to SetParent keeps the prefab's local position and size relative to
    // contentContainer instead of preserving its world placement. The component must sit on the
    // prefab's root object, because GetComponent only searches that object.
    GameObject childObj = GameObject.Instantiate(prefab);
    T member = childObj.GetComponent<T>();
    childObj.name = objName;
    childObj.transform.SetParent(contentContainer.transform, false);
    return member;
  }

  private string CreateBossText(string bossName, bool bossKnown) {
    // An unknown boss is shown as "BOSS: ???" rather than by name.
    string displayName = bossKnown ? bossName : MYSTERY_BOSS_TEXT;
    return "BOSS: " + displayName;
  }

  private string CreateBossDropText(BattleOpponentData opponentData) {
    // Only the first listed drop is named; an opponent with an empty drops array reads "Drop:
    // None".
    if (opponentData.drops.Length > 0) {
      string dropName = ReferenceDataManager.GetNameForItem(opponentData.drops[0].resource);
      return "Drop: " + dropName;
    } else {
      return "Drop: " + "None";
    }
  }

  private string CreateCostText(float cost, ResourceType resource) {
    // The cost uses the default float formatting, so a cost of 5 with its resource name gives "5 "
    // followed by that name.
    return cost + " " + ReferenceDataManager.GetNameForItem(resource);
  }

  private void UpdateIdForStageProgress(Game.Battle.PlayerStageProgressItem stageProgress) {
    lastStageProgressId = stageProgress.Id;
  }

  private bool StageProgressChanged(Game.Battle.PlayerStageProgressItem stageProgress) {
    return stageProgress.Id != lastStageProgressId;
  }

  private void ResizeWindowForBattleResult(Game.Battle.PlayerStageProgressItem stageProgress) {
    // Resizes this panel's own RectTransform and keeps its current width; only the height changes.
    RectTransform parentRT = this.gameObject.GetRectTransform();
    if (!stageProgress.HasLastBattleResult) {
      // Without a last battle result the height falls back to exactly DEFAULT_WINDOW_HEIGHT, with
      // no bottom padding.
      parentRT.sizeDelta = new Vector2(parentRT.sizeDelta.x, DEFAULT_WINDOW_HEIGHT);
      return;
    }

    Game.Battle.BattleResult lastResult = stageProgress.LastBattleResult;
    int extraDrops = lastResult.Drops.Count - EXPAND_WINDOW_RESULT_SIZE_THRESHOLD;
    int extraAmmo = lastResult.ConsumedAmmo.Count - EXPAND_WINDOW_RESULT_SIZE_THRESHOLD;
    // The longer of the two result lists decides the growth, and the result never drops below
    // zero. For example, 5 drops and 2 ammo entries give extraDrops 2 and extraAmmo -1, so the
    // panel grows by 2 units.
    int amountToExpandBy = Mathf.Max(Mathf.Max(extraAmmo, extraDrops), 0);
    // For that example the height is 600 + 25 + 2 * 28 = 681. When both lists hold 3 or fewer
    // items it is 625, because the padding is added whenever a result exists.
    float height = DEFAULT_WINDOW_HEIGHT + WINDOW_HEIGHT_EXPANSION_BOTTOM_PADDING + (amountToExpandBy * WINDOW_HEIGHT_EXPANSION_UNIT);
    parentRT.sizeDelta = new Vector2(parentRT.sizeDelta.x, height);
  }
}
