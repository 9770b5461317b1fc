/// <summary>
/// Adds nothing to AlertTransitionTimer; it passes the duration and the start and end values to
/// that base class.
/// </summary>
public class LightTransitionTimer : AlertTransitionTimer
{
    public LightTransitionTimer(float duration, float startingValue, float endingValue) : base(duration, startingValue, endingValue)
    {
    }
}
