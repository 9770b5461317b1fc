/// <summary>
/// Moves linearly from startingValue to endingValue as Update adds elapsed time. With duration 2,
/// start 1 and end 0, after 0.5 FillPercent is 1 − 1 × 0.25 = 0.75. Time is not clamped, so
/// FillPercent keeps going past endingValue. Terminate sets time to duration, which makes Complete
/// true.
/// </summary>
public class AlertTransitionTimer {
  float time;
  float duration;
  float startingValue;
  float endingValue;
  public AlertTransitionTimer(float duration, float startingValue, float endingValue) {
    this.duration = duration;
    this.startingValue = startingValue;
    this.endingValue = endingValue;
  }

  public void Update(float deltaTime) {
    time += deltaTime;
  }

  public float FillPercent {
    get {
      var percentDone = time / duration;
      return startingValue + -1 * (startingValue - endingValue) * percentDone;
    }
  }

  public float EndingValue {
    get {
      return endingValue;
    }
  }

  public void Terminate() {
    time = duration;
  }

  public bool Complete {
    get {
      return time >= duration;
    }
  }
}
