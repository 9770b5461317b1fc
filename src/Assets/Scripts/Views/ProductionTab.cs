/// <summary>
/// Eight production tabs; each ProductionTabView links one and looks up its data by it.
/// </summary>
public enum ProductionTab
{
    Tab1,
    Tab2,
    Tab3,
    Tab4,
    Tab5,
    Tab6,
    Tab7,
    Tab8
}
