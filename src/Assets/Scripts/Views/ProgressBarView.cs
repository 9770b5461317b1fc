/*
 * Draws a fill bar whose X scale eases toward current/max over fillAnimationTime in Update, with
 * optional quantity text shown as a ratio or a percentage. UpdateProgressBar sets the target and
 * the text, and UpdatePendingProgressBar sizes a second pending bar. PlayErrorAnimation flashes an
 * overlay across the unfilled part. UseFireEffect switches between particles and the fill's shader
 * material, and Update stops animating the fill while the fire effect is active. When
 * usesProgressBarShader is set, Awake creates a per-instance material, and Update passes the
 * public shaderAnimTimer countdown to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarView: MonoBehaviour {
  public Image fillImage;
  public Image nextFillImage;
  public Image bgImage;
  public Image borderImage;
  public Text label;
  public Text quantity;
  public QuantityMode quantityMode;
  public float fillAnimationTime = 0.2f;
  private float time;
  private float fillPercent;
  /// <summary>
  /// lastFillPercent is where the fill animation starts and fillPercent is the target it eases
  /// toward.
  /// </summary>
  private float lastFillPercent;
  private float lastMaxAmount;
  private float lastAmount;
  /// <summary>
  /// Update decreases this every frame, and the shader receives _Animate only while it is above
  /// zero.
  /// </summary>
  public float shaderAnimTimer;
  public Material mat;
  public UIParticleSystem particleSystem;
  public bool usesProgressBarShader;
  public GameObject fireEffect;
  public Image errorOverlay;
  public Material defaultMaterial;
  private bool errorAnimActive;
  public Color defaultFillColor = Color.white;

  public enum QuantityMode {
    Ratio,
    Percentage
  }

  private void Awake() {
    if(usesProgressBarShader) {
      // The new material is set on both the CanvasRenderer and the Image so the fill draws with
      // it.
      mat = new Material(Shader.Find("Unlit/ProgressBarShader"));
      CanvasRenderer cr = fillImage.GetComponent<CanvasRenderer>();
      cr.SetMaterial(mat, null);
      fillImage.material = mat;
    }
  }

  private void OnEnable() {
    if(particleSystem == null || fireEffect == null)
      return;

    // If the fire effect was on when the bar was disabled, its particles restart when the bar is
    // enabled again.
    if(fireEffect.activeSelf) {
      particleSystem.gameObject.GetComponent<ParticleSystem>().Play();
      particleSystem.enabled = true;
    }
    
    ResetAnimationAttributes();
  }

  private void OnDisable() {
    ResetAnimationAttributes();
  }

  public void RemoveTextMaterial() {
    if(label != null) {
      label.material = defaultMaterial;
    }
    if(quantity != null) {
      quantity.material = defaultMaterial;
    }
  }

  private void ResetAnimationAttributes() {//Ensure everything is off when this UI element sleeps for good
    if(errorOverlay && errorOverlay.gameObject.activeSelf)
      errorOverlay.gameObject.SetActive(false);
    errorAnimActive = false;
    fillImage.color = defaultFillColor;
  }

  public void Initialize(string label) {
    if(this.label != null) {
      this.label.text = label;
    }
  }

  public void PlayErrorAnimation() {
      // The animation is skipped if one is already running, there is no overlay, the object is
      // inactive and so cannot start a coroutine, or the bar is full and has no unfilled area.
      if(errorAnimActive || !errorOverlay || !gameObject.activeInHierarchy || fillPercent >= 1)
        return;
      StartCoroutine(ErrorAnimationCoroutine());
  }

  private IEnumerator ErrorAnimationCoroutine() {
    errorAnimActive = true;
    Color baseColor = new Color(1f, 0.3f, 0.3f, 1.0f);
    Image animImage = errorOverlay;
    Color origColor = animImage.color;
      
    errorOverlay.gameObject.SetActive(true);

    float flashDuration = 0.4f;
    int flashes = 2;
    float startingFill = fillPercent;
    float totalTime = 0;
    var errorRect = (RectTransform)errorOverlay.transform;
    // The overlay starts where the fill ends, so a fill of 0.25 on a 400-wide overlay places it at
    // 100.
    errorRect.anchoredPosition = new Vector2(fillPercent * errorRect.rect.width, errorRect.anchoredPosition.y);
    while (flashes > 0) {
      float time = flashDuration;
       float midPoint = flashDuration * 0.5f;
      while (time >= 0) {
        // Alpha ramps from 0 to 1 over the first half of the 0.4 s flash, and Mathf.Lerp clamps it
        // at 1 for the second half.
        float alpha = Mathf.Lerp(0.0f, 1.0f, (flashDuration - time) / midPoint);
        Color alphaColor = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);
        animImage.color = alphaColor;
        time -= Time.deltaTime;
        totalTime += Time.deltaTime;
        // Scaling X to 1 - fillPercent covers only the empty part, so a fill of 0.25 gives a scale
        // of 0.75; it is recomputed every frame.
        errorOverlay.transform.localScale = new Vector2(1 - fillPercent, 1);

        yield return null;
      }

      // Two flashes take about 0.8 s in total, after which the overlay is hidden and its colour
      // restored.
      flashes--;
      yield return null;
    }
    errorOverlay.gameObject.SetActive(false);
    animImage.color = origColor;
    errorAnimActive = false;
  }

  public void UseFireEffect(bool status) {
    // The call does nothing when particleSystem.enabled already matches the requested state.
    if(particleSystem == null || fireEffect == null || this.particleSystem.enabled == status) {
      return;
    }
    if(status) {
      fireEffect.SetActive(true);
      particleSystem.gameObject.GetComponent<ParticleSystem>().Play();

      particleSystem.enabled = true;
      // While fire is on, the fill drops its shader material. Update returns early, so the fill
      // keeps its current scale.
      fillImage.material = null;
      fillImage.transform.localScale = new Vector2(1, fillImage.transform.localScale.y);
    }
    else {
      fireEffect.SetActive(false);
      fillImage.material = mat;
      particleSystem.gameObject.GetComponent<ParticleSystem>().Stop();
      particleSystem.enabled = false;//Disables infinite loop on particle emission; performance improvement
    }
  }



  public void UpdateProgressBar(float currentAmount, float maxAmount) {
    // With a max of 0, 0/0 gives NaN, which Update skips, and a positive amount gives infinity,
    // which Update clamps to 1.
    float nextFillPercent = currentAmount/maxAmount;
    bool updateQuantity = false;
    // A new target restarts the ease from the previous target rather than from the scale currently
    // displayed.
    if(nextFillPercent != this.fillPercent) {
      this.lastFillPercent = this.fillPercent;
      this.fillPercent = nextFillPercent;
      this.time = 0;
    }
    // Values are compared at two decimals, so 3.001 followed by 3.004 leaves the text unchanged.
    if(System.Math.Round(currentAmount, 2) != System.Math.Round(this.lastAmount, 2) || System.Math.Round(maxAmount, 2) !=System.Math.Round(this.lastMaxAmount, 2)) {
      this.lastMaxAmount = maxAmount;
      this.lastAmount = currentAmount;
      updateQuantity = true;
    }

    if(this.quantity == null) {
      return;
    }
    if(updateQuantity) {
      switch(quantityMode) {
        case QuantityMode.Percentage:
          // One third rounds to 33 and shows "33%".
          float percentage = Mathf.Round(currentAmount/maxAmount * 100);
          quantity.text = System.Math.Round(percentage, 2) + "%";
          break;
        case QuantityMode.Ratio:
          // Both numbers are rounded to two decimals, giving text such as "2.5/10".
          quantity.text = System.Math.Round(currentAmount, 2) + "/" + System.Math.Round(maxAmount, 2);
          break;
        default:
          break;
      }
    }
  }

  public void UpdatePendingProgressBar(float currentAmount, float maxAmount, bool complete) {
    if(complete) {
      nextFillImage.gameObject.SetActive(false);
      return;
    }
    else if(!nextFillImage.gameObject.activeSelf) {
      nextFillImage.gameObject.SetActive(true);//Enable pending bar if newly active during production
    }
    RectTransform nextFillTransform, fillTransform, parentTransform;
    Rect nextFillRect, parentRect;
    float nextFillPercent = currentAmount/maxAmount;
    int gradientBorder = 5;

    nextFillTransform = (RectTransform)nextFillImage.gameObject.transform;
    nextFillRect = nextFillTransform.rect;
    fillTransform = (RectTransform)fillImage.gameObject.transform;
    float fillAmount = fillTransform.rect.width * nextFillPercent;

    parentTransform = (RectTransform)this.transform;
    parentRect = parentTransform.rect;

    // The width is the fill width times the ratio, capped at the parent width minus 5, so a fill
    // width of 300 at ratio 0.5 gives 150.
    nextFillTransform.sizeDelta = new Vector2(Mathf.Min(fillAmount, parentTransform.rect.width - gradientBorder), nextFillTransform.sizeDelta.y);
  }

  void Update() {
    // While the fire effect is active, both the fill animation and the shader countdown stop.
    if(fireEffect != null && fireEffect.activeSelf)
      return;

    shaderAnimTimer -= Time.deltaTime;
    if(this.time < fillAnimationTime) {
      this.time += Time.deltaTime;
      // Halfway through a 0.2 s animation, the scale sits midway between the last and new targets.
      float percentDone = this.time / this.fillAnimationTime;
      float currentPercent = Mathf.Lerp(this.lastFillPercent, this.fillPercent, percentDone);
      if(fillImage.transform.localScale.x != currentPercent && !float.IsNaN(currentPercent)) {    

        fillImage.transform.localScale = new Vector2(Mathf.Min(1f, currentPercent), fillImage.transform.localScale.y);
      }
    }

    if(!usesProgressBarShader)
      return;
    CanvasRenderer cr = fillImage.GetComponent<CanvasRenderer>();

    Material mat = cr.GetMaterial();
    // Both conditions are checked. While the timer is positive, the shader receives the countdown
    // and the current fill scale; otherwise _Animate is set to 0.
    if(mat != null & shaderAnimTimer > 0) {
      mat.SetFloat("_Animate", shaderAnimTimer);
      mat.SetFloat("_CurrentScale", fillImage.transform.localScale.x);
    }
    else if(mat != null) {
      mat.SetFloat("_Animate", 0);
    }
  }
}
