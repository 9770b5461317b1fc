/*
 * Drives a shader-based fill timer on this object's Image, drawn as a circle or along one axis.
 * Initialize stores the duration, fits the RectTransform inside its parent using the offsets, and
 * gives the Image its own copy of the matching material. UpdateView turns a remaining time into a
 * 0.2 second transition toward the new fill, and Update steps that transition into
 * _CompletionPercentage each frame. The image reference is assigned by Initialize, so UpdateView,
 * SetTint and SetImage need it to have run first.
 */
using Game.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleFillTimer : MonoBehaviour
{
  /// <summary>
  /// Fractions of the parent's size used by InitializeTransform. A side at 1 adds no offset, and a
  /// side at 0.1 offsets an edge by 90% of the parent's width or height.
  /// </summary>
  [System.Serializable]
  public class TimerOffset
  {
    [Range(0f, 1f)]
    public float left;

    [Range(0f, 1f)]
    public float right;

    [Range(0f, 1f)]
    public float top;

    [Range(0f, 1f)]
    public float bottom;
  }

  [System.Serializable]
  public class TimerMaterial
  {
    public Material circularTimer;
    public Material fillTimer;
  }

  public enum TimerType
  {
    Circular,
    Horizontal,
    Vertical
  }

  public enum TimerPreset
  {
    Clock,
    FullHorizontal,
    FullVertical,
    BottomHorizontal,
    TopHorizontal,
    RightVertical,
    LeftVertical
  }

  /// <summary>
  /// Cast straight to int for the shader's _InvertFill, so Normal sends 0 and Inverted sends 1.
  /// </summary>
  public enum TimerDirection
  {
    Normal,
    Inverted
  }

    private const float DEFAULT_DURATION = 2f;

    public TimerMaterial materials;
    public TimerOffset offsets;

    public TimerType timerType;
    public TimerDirection timerDirection;

    public float timerDuration;

    private Image image;
    private float fillPercent;


    private FillTimerTransition fillTransition;

    /// <summary>
    /// A linear tween from startingValue to endingValue over duration seconds. Time starts at 0 and
    /// moves only when Update is given a delta.
    /// </summary>
    private class FillTimerTransition
    {
      float time;
      float duration;
      float startingValue;
      float endingValue;

      public FillTimerTransition(float duration, float startingValue, float endingValue)
      {
        this.duration = duration;
        this.startingValue = startingValue;
        this.endingValue = endingValue;
      }

      public void Update(float deltaTime)
      {
        this.time += deltaTime;
      }

      public float FillPercent
      {
        get
        {
          float animationPercent = Mathf.Clamp01(this.time / this.duration);
          // Start 0.5, end 0.3, duration 0.2 and time 0.1 give 0.5 - 0.2 * 0.5 = 0.4. The clamp
          // holds the result at the end value once time passes duration.
          return (startingValue + (-1 * (startingValue - endingValue) * animationPercent));
        }
      }

      public float EndingValue
      {
        get
        {
          return this.endingValue;
        }
      }

      public void Terminate()
      {
        this.time = this.duration;
      }

      public bool Complete
      {
        get
        {
          return this.time >= this.duration;
        }
      }
    }

    void OnValidate()
    {
      // OnValidate also gets called when the script is first compiled... need to verify Play mode
      if (!Application.isPlaying)
      {
          // Outside play mode, this rebuilds the transform and material with the 2 second default,
          // so inspector edits to type, direction or offsets take effect without entering play
          // mode.
          this.Initialize(DEFAULT_DURATION);
      }
    }

    void Update()
    {
      if (this.fillTransition != null)
      {
        this.fillPercent = this.AnimateFill();
        this.image.material.SetFloat("_CompletionPercentage", this.fillPercent);
      }
    }

    public void Initialize(float duration)
    {
      InitializeTimer(duration);
      InitializeTransform();
      InitializeMaterial();
    }
    
    public void Initialize(float duration, TimerPreset preset)
    {
      UsePreset(preset);
      Initialize(duration);
    }
    
    public void UpdateView(float time)
    {
      this.image.material.SetInt("_FillComplete", time <= 0 ? 1 : 0);
      // The target is time divided by timerDuration, so 4 of 10 seconds gives 0.4. Starting from
      // the current fillPercent lets a call during a running transition continue from the visible
      // value without a jump.
      this.fillTransition = new FillTimerTransition(.2f, this.fillPercent, time / this.timerDuration);
    }

    public void Reset()
    {
      this.fillTransition = null;
      this.fillPercent = 0f;
      // Lets Reset run before Initialize has assigned the image, clearing only the stored state.
      if (this.image == null) return;
      this.image.material.SetFloat("_CompletionPercentage", this.fillPercent);
    }

    public void SetTint(Color color)
    {
      image.color = color;

    }

    public void SetImage(Sprite sprite)
    {
      image.sprite = sprite;
    }

    public void UsePreset(TimerPreset preset)
    {
      this.ApplyPreset(preset);
    }

    private void InitializeTimer(float duration)
    {
      this.timerDuration = duration;
    }

    private void InitializeTransform()
    {
      // With no parent there is no rectangle to measure, so the RectTransform is left unchanged.
      if (transform.parent == null) {
        return;
      }

      var rectTransform = gameObject.GetRectTransform();
      rectTransform.StretchXY();

      var parentRect = rectTransform.parent.gameObject.GetRectTransform();

      // With a parent width of 200 and left at 0.1, offsetMax.x is -180. Left and bottom feed
      // offsetMax, and right and top feed offsetMin.
      rectTransform.offsetMax = new Vector2(-1 * parentRect.rect.width * (1 - offsets.left), -1 * parentRect.rect.height * (1 - offsets.bottom));
      rectTransform.offsetMin = new Vector2(1 * parentRect.rect.width * (1 - offsets.right), parentRect.rect.height * (1 - offsets.top));
    }

    private void InitializeMaterial()
    {
      // Each branch assigns a new Material copied from the serialized one, so shader values set
      // later stay with this image and do not change the source material. Every Initialize call
      // makes another copy.
      this.image = this.GetComponent<Image>();

      switch (this.timerType)
      {
        case BattleFillTimer.TimerType.Circular:
          this.image.material = new Material(this.materials.circularTimer);
          this.image.material.SetInt("_InvertFill", (int)this.timerDirection);
          break;
        case BattleFillTimer.TimerType.Horizontal:
          this.image.material = new Material(this.materials.fillTimer);
          this.image.material.SetInt("_FillAxis", 0);
          this.image.material.SetInt("_InvertFill", (int)this.timerDirection);
          break;
        case BattleFillTimer.TimerType.Vertical:
          this.image.material = new Material(this.materials.fillTimer);
          this.image.material.SetInt("_FillAxis", 1);
          this.image.material.SetInt("_InvertFill", (int)this.timerDirection);
          break;
      }
    }

    private void ApplyPreset(TimerPreset preset)
    {
      switch (preset)
      {
        case TimerPreset.Clock:
            this.timerType = TimerType.Circular;
            SetOffsets(1f, 1f, 1f, 1f);
            break;
        case TimerPreset.FullHorizontal:
            this.timerType = TimerType.Horizontal;
            SetOffsets(1f, 1f, 1f, 1f);
            break;
        case TimerPreset.FullVertical:
            this.timerType = TimerType.Vertical;
            SetOffsets(1f, 1f, 1f, 1f);
            break;
        case TimerPreset.LeftVertical:
            this.timerType = TimerType.Vertical;
            SetOffsets(1f, 1f, .1f, 1f);
            break;
        case TimerPreset.RightVertical:
            this.timerType = TimerType.Vertical;
            SetOffsets(1f, 1f, 1f, .1f);
            break;
        case TimerPreset.TopHorizontal:
            this.timerType = TimerType.Horizontal;
            SetOffsets(0.1f, 1f, 1f, 1f);
            break;
        case TimerPreset.BottomHorizontal:
            this.timerType = TimerType.Horizontal;
            SetOffsets(1f, 0.1f, 1f, 1f);
            break;
      }
    }

    /// <summary>
    /// The parameters run top, bottom, left, right, unlike the field order, so LeftVertical's call
    /// sets left to 0.1.
    /// </summary>
    private void SetOffsets(float top, float bottom, float left, float right)
    {
      this.offsets.left = left;
      this.offsets.right = right;
      this.offsets.top = top;
      this.offsets.bottom = bottom;
    }

    private float AnimateFill()
    {
      this.fillTransition.Update(Time.deltaTime);

      // Read before clearing the transition, so the frame that completes it still returns the
      // clamped ending value.
      var fillPercent = this.fillTransition.FillPercent;

      if (this.fillTransition.Complete) {
          this.fillTransition = null;
      }

      return fillPercent;
    }
}
