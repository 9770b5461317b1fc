/*
 * Runs the title screen's timed intro, then moves to the Loading scene. Update drives everything
 * from one accumulated timer. The light and halo alphas come from their curves and fade out as
 * imageAlphaCurve falls, while the logo grows, fades in, then follows imageAlphaCurve. At 12
 * seconds the logo is hidden and loading starts. A first tap fades in the skip text and a second
 * tap loads at once. The loading flag keeps either path from starting the load twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Title : MonoBehaviour
{
  private const int TAPS_TO_SKIP = 2;
  private const float logoImageStartingScale = 0.8f;

  public Image logoImage;
  public Image light;
  public Image halo;
  public Text skipText;

  public Color lightColor;
  public Color haloColor;

  private float lightTimer = 0f;

  public AnimationCurve lightCurve;
  public AnimationCurve haloCurve;
  public AnimationCurve imageAlphaCurve;
  public float imageScaleDuration = 9f;

  private bool loading = false;
  private int totalTaps = 0;

  void Start()
  {
    this.logoImage.transform.localScale = new Vector2(logoImageStartingScale, logoImageStartingScale);
    this.light.material.SetColor("_LightColor", lightColor);
    this.halo.material.SetColor("_LightColor", haloColor);
  }

  void Update()
  {
    lightTimer += Time.deltaTime;

    // Maps the first second onto the curve from -1 to 1: 0 s reads the curve at -1, 0.5 s at 0 and
    // 1 s at 1.
    float lightAlpha = lightCurve.Evaluate(lightTimer * 2 - 1);
    Color lightOverlayColor = new Color(lightColor.r, lightColor.g, lightColor.b, lightAlpha);

    // Fade the light to a transparent color as the image animation nears the end
    Color overlayColor = Color.Lerp(lightOverlayColor, new Color(0, 0, 0, 0), 1f - imageAlphaCurve.Evaluate(lightTimer * 1.1f));
    this.light.material.SetColor("_LightColor", overlayColor);

    // Slows in and dim halo color
    float haloAlpha = haloCurve.Evaluate(lightTimer * .01f * 3) * 0.03f;
    Color haloOverlayColor = new Color(haloColor.r, haloColor.g, haloColor.b, haloAlpha);

    // Fade the halo to a transparent color as the image animation nears the end
    overlayColor = Color.Lerp(haloOverlayColor, new Color(0, 0, 0, 0), Mathf.Max(0, 1f - imageAlphaCurve.Evaluate(lightTimer * 1.2f)));
    this.halo.material.SetColor("_LightColor", overlayColor);

    // Slowly scale the image for a more dynamic hold page
    float imageScale = Mathf.Lerp(logoImageStartingScale, 0.94f, lightTimer / imageScaleDuration);
    this.logoImage.transform.localScale = new Vector2(imageScale, imageScale);
    halo.transform.localScale = new Vector2(5 + Mathf.Lerp(0, 20f, lightTimer / imageScaleDuration), 5);

    // The first 3 seconds fade the logo in linearly, so 1.5 s gives alpha 0.5. After that, alpha
    // follows imageAlphaCurve directly.
    this.logoImage.color = new Color(1, 1, 1, lightTimer <= 3f ? Mathf.Lerp(0, 1, lightTimer / 3f) : imageAlphaCurve.Evaluate(lightTimer));
    if (imageAlphaCurve.Evaluate(lightTimer * 1.2f) <= 0)
    {
      this.halo.gameObject.SetActive(false);
    }

    if (lightTimer >= 12 && !this.loading)
    {
      logoImage.gameObject.SetActive(false);
      StartLoad();
    }
  }

  public void OnClick()
  {
    this.totalTaps += 1;

    if (this.totalTaps >= TAPS_TO_SKIP && !this.loading)
    {
      StartLoad();
    }
    else if (this.totalTaps == 1)
    {
      this.StartCoroutine("ShowSkipText");
    }
  }

  private void StartLoad()
  {
    loading = true;
    SceneManager.LoadSceneAsync("Loading");
  }

  IEnumerator ShowSkipText()
  {
    while (skipText.color.a < 1)
    {
      if (this.totalTaps > 1)
      {
        break;
      };

      Color currentColor = this.skipText.color;
      // Raises alpha by 1.8 per second, so text starting at zero is fully shown after about 0.56
      // s.
      this.skipText.color = new Color(255, 255, 255, Mathf.Min(1, currentColor.a + 1.8f * Time.deltaTime));

      yield return null;
    }
  }
}
