/*
 * Fades a light image between black, red and green to reflect a status held as an integer from
 * -256 to 256. UpdateView raises the status by 25 on a positive change or lowers it by 512 on a
 * negative one, then clamps it. It then starts a 0.1-second LightTransitionTimer from the old
 * normalized value to the new one, and Update advances that timer each frame and recolors the
 * light. Initialize starts the status at the maximum, and Reset blacks out the light and cancels
 * any transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobPanelTotalRequirementLight : MonoBehaviour {
   private const float LIGHT_TRANSITION_DURATION = 0.1f;
   private const int LIGHT_STATUS_MAX = 256;

   private static Color MAX_COLOR = new Color(32/255f, 200/255f, 102/255f, 1f);
   private static Color MIN_COLOR = new Color(212/255f, 36/255f, 36/255f, 1f);

   public Image lightImage;
   private int lightStatus;
   private float normalizedLightStatus;

   private LightTransitionTimer transitionTimer;

   public void Initialize() {
      lightStatus =  LIGHT_STATUS_MAX;
   }

   public void UpdateView(bool isPositiveChange) {
      int nextLightStatus = CalculateNextLightStatus(isPositiveChange);
      // No timer is started when clamping leaves the value unchanged, for example on further
      // positive changes at 256.
      if (nextLightStatus == lightStatus) {
         return;
      }
      CreateTransitionTimer(nextLightStatus);
      lightStatus = nextLightStatus;
   }

   public void Update() {
      if (transitionTimer != null) {
         transitionTimer.Update(Time.deltaTime);
         normalizedLightStatus = transitionTimer.FillPercent;
         if (transitionTimer.Complete) {
            transitionTimer = null;
         }
         UpdateLightColor();
      }
   }

   public void Reset() {
      lightStatus = 0;
      normalizedLightStatus = 0;
      lightImage.color = Color.black;
      transitionTimer = null;
   }

   private void UpdateLightColor() {
      Color colorToApply;
      // The hue follows the sign of the stored target status. A positive status lerps from black
      // toward green; zero or a negative status lerps toward red by the absolute fraction, so -128
      // (-0.5) gives half-intensity red.
      if (lightStatus > 0) {
         colorToApply = Color.Lerp(Color.black, MAX_COLOR, normalizedLightStatus);
      } else {
         normalizedLightStatus = Mathf.Abs(normalizedLightStatus);
         colorToApply = Color.Lerp(Color.black, MIN_COLOR, normalizedLightStatus);
      }
      lightImage.color = colorToApply;
   }

   private void CreateTransitionTimer(int nextLightStatus) {
      float currentNormalizedStatus = lightStatus/(float) LIGHT_STATUS_MAX;
      normalizedLightStatus = nextLightStatus/(float) LIGHT_STATUS_MAX;
      transitionTimer = new LightTransitionTimer(LIGHT_TRANSITION_DURATION, currentNormalizedStatus, normalizedLightStatus);
   }

   private int CalculateNextLightStatus(bool isPositiveChange) {
      // The steps are asymmetric. From 256, one negative change clamps to -256, while climbing
      // back takes 21 positive changes: -256 + 21*25 = 269, which clamps to 256.
      int nextStatus = isPositiveChange ? lightStatus + 25 : lightStatus - 512;
      nextStatus = ClampLightStatus(nextStatus);
      return nextStatus;
   }

   private int ClampLightStatus(int status) {
      int newStatus = Mathf.Max(-LIGHT_STATUS_MAX, status);
      newStatus = Mathf.Min(LIGHT_STATUS_MAX, newStatus);
      return newStatus;
   }
}
