/*
 * Colors a status light from a running score clamped to -16..16, where each success adds 1 and
 * each failure subtracts 8. A score change starts a short LightTransitionTimer from the previous
 * normalized score to the new one. Update feeds the timer's FillPercent into a lerp from black
 * toward maxColor for a positive score or minColor otherwise. Initialize must run before any color
 * update, because it creates the per-light material and caches the CanvasRenderer that
 * UpdateLightColor reads; OnDestroy destroys that material.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class JobStatusLightView : MonoBehaviour
{
    /// <summary>
    /// Transition length in seconds.
    /// </summary>
    private const float LIGHT_TRANSITION_DURATION = 0.1f;
    private const int LIGHT_STATUS_MAX = 16;

    // Color values range from 0-16. Success values range from +1 to +max, (always
    // a positive value). Failed values range from -16 to -1, (always a negative
    // value). Value must transition through 0 to transition to the other end. Ex:
    // 5 - 3 = 2, (success - failed = success), -5 + 3 = -2, (failed + success =
    // failed). 2 -(-2) = 4, (success - failed = success)
    private int lightStatus = 0;

    private float normalizedLightStatus = 0.0f;

    private Image lightImage;
    private LightTransitionTimer transitionTimer;

    public Material lightMaterial;
    public Color maxColor;
    public Color minColor;

    private CanvasRenderer rend;

    void Update()
    {
        if (transitionTimer != null && gameObject.activeInHierarchy)
        {
            transitionTimer.Update(Time.deltaTime);
            normalizedLightStatus = transitionTimer.FillPercent;

            if(transitionTimer.Complete)
            {
                transitionTimer = null;
            }

            UpdateLightColor();
        }
    }

    public void Initialize()
    {
        lightImage = GetComponent<Image>();
        // A new material is built from the shader, so setting _LightColor on it leaves the shared
        // lightMaterial asset unchanged.
        Material mat = new Material(lightMaterial.shader);
        
        rend = lightImage.GetComponent<CanvasRenderer>();
        rend.SetMaterial(mat, null);

        lightImage.material = mat;
    }

    void OnDestroy()
    {
        if (rend != null) Destroy(rend.GetMaterial());
    }

    public void UpdateView(bool success)
    {
        int nextStatus = CalculateNextLightStatus(success);

        // An unchanged score, for example another success at the clamp of 16, only refreshes the
        // color and starts no timer.
        if(gameObject.activeInHierarchy && nextStatus == lightStatus)
        {
            UpdateLightColor();
            return;
        }

        // The timer is created before lightStatus is overwritten, because CreateTransitionTimer
        // reads the old value as its starting point.
        CreateTransitionTimer(nextStatus);

        // Last action
        lightStatus = nextStatus;
    }

    private void UpdateLightColor()
    {
        Color lerpedColor;

        if(lightStatus > 0)
        {
            lerpedColor = Color.Lerp(Color.black, maxColor, normalizedLightStatus);
        }
        else
        {
            // A negative normalized value is made positive for the lerp, so a score of -8 (-0.5)
            // lerps halfway to minColor.
            normalizedLightStatus = Mathf.Abs(normalizedLightStatus);
            lerpedColor = Color.Lerp(Color.black, minColor, normalizedLightStatus);
        }

        var mat = rend.GetMaterial();

        if (mat != null)
        {
            mat.SetColor("_LightColor", lerpedColor);
        }
    }

    private void CreateTransitionTimer(int nextLightStatus)
    {
        // For example, at a score of 4 a failure gives -4, so the timer runs from 0.25 to -0.25.
        float previousNormalized = lightStatus / (float)LIGHT_STATUS_MAX;
        normalizedLightStatus = nextLightStatus / (float)LIGHT_STATUS_MAX;
        transitionTimer = new LightTransitionTimer(LIGHT_TRANSITION_DURATION, previousNormalized, normalizedLightStatus);
    }

    private int CalculateNextLightStatus(bool isPositiveChange)
    {
        // Failures weigh eight times a success: three successes from 0 reach 3, and one failure
        // then drops to -5.
        var status = isPositiveChange ? lightStatus + 1 : lightStatus - 8;

        // Clamp between -16 and 16
        status = ClampLightStatus(status);

        return status;
    }

    private int ClampLightStatus(int status)
    {
        var minClamped = Mathf.Max(-LIGHT_STATUS_MAX, status);
        return Mathf.Min(LIGHT_STATUS_MAX, minClamped);
    }

    public void Reset()
    {
        lightStatus = 0;
        normalizedLightStatus = 0.0f;
        transitionTimer = null;
        if (lightImage == null) return;

        // This local shadows the rend field. Resetting before Initialize only clears the fields,
        // since lightImage is still null then.
        var rend = lightImage.GetComponent<CanvasRenderer>();
        var mat = rend.GetMaterial();

        if (mat != null)
        {
            mat.SetColor("_LightColor", Color.black);
        }
    }
}
