/*
 * Asset for one battle tab: its label, text color, sort order and displayed resource, which the
 * inspector can edit but code can only read.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Battle/BattleTabData")]
public class BattleTabData : ScriptableObject {
	public BattleTab tab;
	public string displayedName;
	public Color textColor;
	public int sortPriority;

	[SerializeField]
	private ResourceType resourceToDisplay;

	public ResourceType ResourceToDisplay {
		get { return resourceToDisplay; }
	}
}
