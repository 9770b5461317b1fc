/*
 * Production tab asset: its short label, full name, icon, text color and sort order.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/TabData")]
public class TabData : ScriptableObject {
    public ProductionTab tab;
    public string displayedName;
    public string fullName;
    public Sprite icon;
    public Color textColor;
    public int sortPriority;
}
