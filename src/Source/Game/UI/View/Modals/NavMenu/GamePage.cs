/// <summary>
/// The game's four pages: production, research, log and combat.
/// </summary>
public enum GamePage
{
    Production,
    Research,
    Log,
    Combat
}
