/// <summary>
/// Three states for drawing a battle resource change: none, before, or after.
/// </summary>
public enum BattleResourceChangeRenderState
{
    NoRender,
    PreRender,
    PostRender
}
