/*
 * Supplies the light theme's palette for UIColor: each property returns one of a set of fixed
 * Color fields, so callers ask for a colour by its role in the interface, not by value. All fields
 * are static and the constructor is empty, so every instance returns the same colours. Several
 * roles share one field, so editing a field can recolour more than one part of the interface.
 * DarkModeUIColor offers the same properties with its own values.
 */
using Game.Extensions;
using UnityEngine;

// Default Light colors used for UI
public class DefaultUIColor : UIColor
{
  /// <summary>
  /// Components are Unity's 0 to 1 floats with alpha last. Where r, g and b are equal, as in every
  /// field here but the prestige one, the colour is a neutral grey.
  /// </summary>
  private static Color LOG_TEXT_COLOR = Color.black;
  private static Color MAIN_BG_COLOR = new Color(0.8313726f, 0.8313726f, 0.8313726f, 1f);
  private static Color RESEARCH_TEXT_COLOR = new Color(0.2078431f, 0.2078431f, 0.2078431f, 1f);
  private static Color POPUP_BG_COLOR = new Color(0.9490196f, 0.9490196f, 0.9490196f, 1f);

  /// <summary>
  /// Holds the same value as POPUP_BG_COLOR but is a separate field. NotificationBGColor also
  /// returns it, so changing it recolours notifications too.
  /// </summary>
  private static Color JOB_BG_COLOR = new Color(0.9490196f, 0.9490196f, 0.9490196f, 1f);
  private static Color JOB_WORKER_DISPLAY_BG = new Color(0.254902f, 0.254902f, 0.254902f, 1f);
  private static Color JOB_BORDER_COLOR = new Color(0.5450981f, 0.5450981f, 0.5450981f, 1f);
  private static Color JOB_INDICATOR_BORDER_COLOR = new Color(0.5450981f, 0.5450981f, 0.5450981f, 1f);

  private static Color ENABLED_BUTTON_COLOR = Color.white;
  /// <summary>
  /// Shared with NotificationTextColor, which returns this field and has no field of its own.
  /// </summary>
  private static Color ENABLED_BUTTON_TEXT_COLOR = new Color(0.254902f, 0.254902f, 0.254902f, 1f);
  private static Color AUTOMATE_DETAILS_TEXT_COLOR = new Color(0.2666667f, 0.2666667f, 0.2666667f, 1f);

  private static Color BATTLE_STAGE_BORDER_COLOR = new Color(0.7411765f, 0.7411765f, 0.7411765f, 1f);
  private static Color BATTLE_STAGE_TEXT_COLOR = new Color(0.09019608f, 0.09019608f, 0.09019608f, 1f);

  private static Color BATTLE_STAGE_DETAILS_BG_COLOR = Color.white;
  private static Color BATTLE_STAGE_DETAILS_PROGRESS_BG_COLOR = new Color(0.9490196f, 0.9490196f, 0.9490196f, 1f);
  private static Color BATTLE_STAGE_DETAILS_TEXT_COLOR = Color.black;
  private static Color BATTLE_STAGE_DETAILS_ALT_TEXT_COLOR = new Color(0.1411765f, 0.1411765f, 0.1411765f, 1f);
  private static Color BATTLE_EQUIPMENT_ALT_TEXT_COLOR = new Color(0.09019608f, 0.09019608f, 0.09019608f, 1f);
  private static Color BATTLE_STATS_ALT_TEXT_COLOR = new Color(0.3372549f, 0.3372549f, 0.3372549f, 1f);

  private static Color BATTLE_LOADOUT_SKILL_LIST_BG_COLOR = new Color(0.9490196f, 0.9490196f, 0.9490196f, 1f);
  private static Color BATTLE_LOADOUT_SKILL_LIST_BORDER_COLOR = new Color(0.7411765f, 0.7411765f, 0.7411765f, 1f);

  private static Color NOTIFICATION_BORDER_COLOR = new Color(0.5294118f, 0.5294118f, 0.5294118f, 1f);

  /// <summary>
  /// The only field with unequal channels, a green used for the prestige total.
  /// </summary>
  private static Color PRESTIGE_TOTAL_TEXT_COLOR = new Color(0.2862745f, 0.4627451f, 0.1882353f, 1f);

  /// <summary>
  /// Nothing to set up, since all state lives in the static fields above.
  /// </summary>
  public DefaultUIColor()
  {
  }

  public Color LogTextColor
  {
    get
    {
      return LOG_TEXT_COLOR;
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
      return RESEARCH_TEXT_COLOR;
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

  public Color EnabledButtonColor
  {
    get
    {
      return ENABLED_BUTTON_COLOR;
    }
  }

  public Color EnabledButtonTextColor
  {
    get
    {
      return ENABLED_BUTTON_TEXT_COLOR;
    }
  }

  public Color PopupBGColor
  {
    get
    {
      return POPUP_BG_COLOR;
    }
  }

  /// <summary>
  /// This theme has no battle stage background field, so the stage background is the popup
  /// background. Changing POPUP_BG_COLOR changes both.
  /// </summary>
  public Color BattleStageBGColor
  {
    get
    {
      return POPUP_BG_COLOR;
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

  public Color BattleEquipmentAltTextColor
  {
    get
    {
      return BATTLE_EQUIPMENT_ALT_TEXT_COLOR;
    }
  }

  public Color BattleStatsAltTextColor
  {
    get
    {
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

  public Color AutomateDetailsTextColor {
    get {
      return AUTOMATE_DETAILS_TEXT_COLOR;
    }
  }

  /// <summary>
  /// Notifications borrow the enabled button text colour and, below, the job background. Only their
  /// border has its own field.
  /// </summary>
  public Color NotificationTextColor
  {
    get
    {
      return ENABLED_BUTTON_TEXT_COLOR;
    }
  }

  public Color NotificationBGColor
  {
    get
    {
      return JOB_BG_COLOR;
    }
  }

  public Color NotificationBorderColor {
    get {
      return NOTIFICATION_BORDER_COLOR;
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
