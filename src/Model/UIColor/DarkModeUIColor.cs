/*
 * Supplies the dark theme's palette for UIColor with the same properties as DefaultUIColor, each
 * returning one static Color field. Compared with the light theme, it maps more roles onto fewer
 * fields: one text colour serves four text roles, and notifications reuse the main and job
 * backgrounds. A single edit here can therefore reach several screens. The constructor is empty
 * and all fields are static, so every instance is interchangeable.
 */
using UnityEngine;

// Dark mode colors for UI
public class DarkModeUIColor : UIColor
{
  /// <summary>
  /// Backs LogTextColor, ResearchTextColor, AutomateDetailsTextColor and NotificationTextColor.
  /// This theme has no separate fields for those roles.
  /// </summary>
  private static Color MAIN_TEXT_COLOR = new Color(0.9019608f, 0.9019608f, 0.9019608f, 1f);
  /// <summary>
  /// Also returned by NotificationBGColor, so notifications sit on the same black as the main
  /// background.
  /// </summary>
  private static Color MAIN_BG_COLOR = Color.black;
  private static Color POPUP_BG_COLOR = new Color(0.2156863f, 0.2156863f, 0.2156863f, 1f);

  /// <summary>
  /// Reused as NotificationBorderColor below, since this theme has no notification border field of
  /// its own.
  /// </summary>
  private static Color JOB_BG_COLOR = new Color(0.1137255f, 0.1137255f, 0.1137255f, 1f);
  /// <summary>
  /// Same value as the light theme's worker display background, so that element looks the same in
  /// both themes.
  /// </summary>
  private static Color JOB_WORKER_DISPLAY_BG = new Color(0.254902f, 0.254902f, 0.254902f, 1f);
  private static Color JOB_BORDER_COLOR = new Color(0.282353f, 0.282353f, 0.282353f, 1f);
  private static Color JOB_INDICATOR_BORDER_COLOR = new Color(0.254902f, 0.254902f, 0.254902f, 1f);

  /// <summary>
  /// Buttons stay light in the dark theme and are paired with the darker text in the next field.
  /// </summary>
  private static Color ENABLED_BUTTON_COLOR = new Color(0.8313726f, 0.8313726f, 0.8313726f, 1f);
  private static Color ENABLED_BUTTON_TEXT_COLOR = new Color(0.1254902f, 0.1254902f, 0.1254902f, 1f);

  /// <summary>
  /// The light theme reuses its popup background for the battle stage, but here the stage has its
  /// own background field.
  /// </summary>
  private static Color BATTLE_STAGE_BG_COLOR = new Color(0.1333333f, 0.1333333f, 0.1333333f, 1f);
  private static Color BATTLE_STAGE_BORDER_COLOR = new Color(0.2588235f, 0.2588235f, 0.2588235f, 1f);
  private static Color BATTLE_STAGE_TEXT_COLOR = Color.white;

  private static Color BATTLE_STAGE_DETAILS_BG_COLOR = new Color(0.08235294f, 0.08235294f, 0.08235294f, 1f);
  private static Color BATTLE_STAGE_DETAILS_PROGRESS_BG_COLOR = new Color(0.1333333f, 0.1333333f, 0.1333333f, 1f);
  private static Color BATTLE_STAGE_DETAILS_TEXT_COLOR = Color.white;
  private static Color BATTLE_STAGE_DETAILS_ALT_TEXT_COLOR = new Color(0.8313726f, 0.8313726f, 0.8313726f, 1f);
  private static Color BATTLE_EQUIPMENT_ALT_TEXT_COLOR = Color.white;
  private static Color BATTLE_STATS_ALT_TEXT_COLOR = new Color(0.8313726f, 0.8313726f, 0.8313726f, 1f);

  private static Color BATTLE_LOADOUT_SKILL_LIST_BG_COLOR = new Color(0.1764706f, 0.1764706f, 0.1764706f, 1f);
  private static Color BATTLE_LOADOUT_SKILL_LIST_BORDER_COLOR = new Color(0.2823529f, 0.2823529f, 0.2823529f, 1f);

  /// <summary>
  /// The only non-grey field, the green shown for the prestige total.
  /// </summary>
  private static Color PRESTIGE_TOTAL_TEXT_COLOR = new Color(0.4588235f, 1f, 0.3254902f, 1f);
  
  public DarkModeUIColor()
  {
  }

  public Color LogTextColor
  {
    get
    {
      return MAIN_TEXT_COLOR;
    }
  }

  public Color MainBGColor
  {
    get
    {
      return MAIN_BG_COLOR;
    }
  }

  public Color ResearchTextColor
  {
    get
    {
      return MAIN_TEXT_COLOR;
    }
  }

  public Color JobBGColor
  {
    get
    {
      return JOB_BG_COLOR;
    }
  }

  public Color JobWorkerDisplayBG
  {
    get
    {
      return JOB_WORKER_DISPLAY_BG;
    }
  }

  public Color JobBorderColor
  {
    get
    {
      return JOB_BORDER_COLOR;
    }
  }

  public Color JobIndicatorBorderColor
  {
    get
    {
      return JOB_INDICATOR_BORDER_COLOR;
    }
  }

  public Color EnabledButtonTextColor
  {
    get
    {
      return ENABLED_BUTTON_TEXT_COLOR;
    }
  }

  public Color EnabledButtonColor
  {
    get
    {
      return ENABLED_BUTTON_COLOR;
    }
  }

  public Color PopupBGColor
  {
    get
    {
      return POPUP_BG_COLOR;
    }
  }

  public Color BattleStageBGColor
  {
    get
    {
      return BATTLE_STAGE_BG_COLOR;
    }
  }

  public Color BattleStageBorderColor
  {
    get
    {
      return BATTLE_STAGE_BORDER_COLOR;
    }
  }

  public Color BattleStageTextColor
  {
    get
    {
      return BATTLE_STAGE_TEXT_COLOR;
    }
  }

  public Color BattleStageDetailsBgColor
  {
    get
    {
      return BATTLE_STAGE_DETAILS_BG_COLOR;
    }
  }

  public Color BattleStageDetailsProgressBgColor
  {
    get
    {
      return BATTLE_STAGE_DETAILS_PROGRESS_BG_COLOR;
    }
  }

  public Color BattleStageDetailsTextColor
  {
    get
    {
      return BATTLE_STAGE_DETAILS_TEXT_COLOR;
    }
  }

  public Color BattleStageDetailsAltTextColor
  {
    get
    {
      return BATTLE_STAGE_DETAILS_ALT_TEXT_COLOR;
    }
  }

  public Color BattleEquipmentAltTextColor {
    get {
      return BATTLE_EQUIPMENT_ALT_TEXT_COLOR;
    }
  }

  public Color BattleStatsAltTextColor {
    get {
      return BATTLE_STATS_ALT_TEXT_COLOR;
    }
  }

  public Color BattleLoadoutSkillListBgColor {
    get {
      return BATTLE_LOADOUT_SKILL_LIST_BG_COLOR;
    }
  }

  public Color BattleLoadoutSkillListBorderColor {
    get {
      return BATTLE_LOADOUT_SKILL_LIST_BORDER_COLOR;
    }
  }

  /// <summary>
  /// Uses the shared main text colour, where the light theme has a dedicated automate details
  /// field.
  /// </summary>
  public Color AutomateDetailsTextColor {
    get {
      return MAIN_TEXT_COLOR;
    }
  }

  public Color NotificationTextColor
  {
    get
    {
      return MAIN_TEXT_COLOR;
    }
  }

  public Color NotificationBGColor
  {
    get
    {
      return MAIN_BG_COLOR;
    }
  }

  public Color NotificationBorderColor
  {
    get
    {
      return JOB_BG_COLOR;
    }
  }

  public Color PrestigeTotalQuantityColor
  {
    get
    {
      return PRESTIGE_TOTAL_TEXT_COLOR;
    }
  }
}
