/*
 * Declares a loadout skills list button with no behaviour beyond AbstractButtonView.
 */
using UnityEngine;

public class BattleLoadoutSkillsListItemButtonView : AbstractButtonView
{
  
}
