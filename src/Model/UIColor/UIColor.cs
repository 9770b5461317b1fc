/*
 * Declares read-only color properties that one theme supplies for the log, the main background,
 * research text, job panels, buttons, battle stages and their details, battle stats, the loadout
 * skill list, automation details, notifications and the prestige total. Callers can only read
 * these colors; each implementing type decides where they come from.
 */
using UnityEngine;

// Colors of one UI theme
public interface UIColor
{
  Color LogTextColor { get; }
  Color MainBGColor { get; }
  Color ResearchTextColor { get; }
  Color JobBGColor { get; }
  Color JobWorkerDisplayBG { get; }
  Color JobBorderColor { get; }
  Color JobIndicatorBorderColor { get; }
  Color EnabledButtonColor { get; }
  Color EnabledButtonTextColor { get; }
  Color BattleStageBGColor { get; }
  Color BattleStageBorderColor { get; }
  Color BattleStageTextColor { get; }
  Color BattleStageDetailsBgColor { get; }
  Color BattleStageDetailsProgressBgColor { get; }
  Color BattleStageDetailsTextColor { get; }
  Color BattleStageDetailsAltTextColor { get; }
  Color BattleStatsAltTextColor { get; }
  Color BattleLoadoutSkillListBgColor { get; }
  Color BattleLoadoutSkillListBorderColor { get; }
  Color AutomateDetailsTextColor { get; }
  Color NotificationTextColor { get; }
  Color NotificationBGColor { get; }
  Color NotificationBorderColor { get; }
  Color PrestigeTotalQuantityColor { get; }
}
