/*
 * Name and value label pair for one stat, optionally masked with question marks, that plays a
 * short grow-and-shrink pulse, optionally tinted red, when its value changes; it starts inactive
 * and shows itself on Initialize.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class StatView : MonoBehaviour {

	public Text statName;
	public Text statValue;
	public Image statBorder;

	private readonly Color redColor = new Color(1f, 0.3f, 0.3f, 1f);

	private bool hidden;
	private bool animating;
	private Color defaultNameColor;
	private Color defaultValueColor;
	private bool initialized;

	private const float animationLength = 0.3f;


	public void Awake() {
		// The view stays hidden until Initialize activates it; default colors are captured with
		// alpha forced to 1.
		gameObject.SetActive(false);
		defaultNameColor = new Color(statName.color.r, statName.color.g, statName.color.b, 1f);
		defaultValueColor = new Color(statValue.color.r, statValue.color.g, statValue.color.b, 1f);
	}

	public void OnDisable() {
		// Deactivation stops running coroutines, so the flag and scale are reset here or later
		// pulses would stay blocked.
		animating = false;
		statValue.transform.localScale = new Vector2(1f, 1f);
		statName.transform.localScale = new Vector2(1f, 1f);
	}

	void OnEnable() {
		// Clears any tint left by a pulse cut off mid-way.
		statName.color = defaultNameColor;
		statValue.color = defaultValueColor;
	}

	public void Initialize(string statName, string statValue, bool hidden) {
		gameObject.SetActive(true);
		this.hidden = hidden;
		this.statName.text = hidden ? "??????" : statName;
		this.statValue.text = hidden ? "???" : statValue;
		initialized = true;
	}

	public bool IsInitialized {
		get { return this.initialized; }
	}

	public void UpdateValue(bool hidden, string statName, string statValue) {
		var newValue = hidden ? "???" : statValue;
		// Compares the masked text, so a hidden stat whose real value changes does not pulse; the
		// name updates only when the shown value changes.
		if (this.statValue.text != newValue) {
			this.statName.text = hidden ? "??????" : statName;
			this.statValue.text = newValue;
			AnimateStat();
		}
		this.hidden = hidden;
	}

	public void SetBorderVisibility (bool visibility) {
		statBorder.gameObject.SetActive (visibility);
	}

	public void AnimateStat(bool useColor = false) {
		// Calls during a pulse are ignored, not restarted.
		if (!animating) {
			StartCoroutine(AnimateStatChange(useColor));
		}
	}

	private IEnumerator AnimateStatChange(bool useColor) {
		animating = true;

		var animationTime = animationLength;
		while (animationTime > 0) {
			// t runs from 0 to 1: with 0.15 s left, t = 0.5 and scale is 1.05.
			var t = 1 - animationTime / animationLength;
			var scale = Mathf.Lerp(1f, 1.1f, t);
			statName.transform.localScale = new Vector2(scale, scale);
			statValue.transform.localScale = new Vector2(scale, scale);
			if (useColor) {
				statName.color = Color.Lerp(defaultNameColor, redColor, t);
				statValue.color = Color.Lerp(defaultValueColor, redColor, t);
			}
			animationTime -= Time.deltaTime;
			yield return null;
		}
		animationTime = animationLength;
		while (animationTime > 0) {
			var t = 1 - animationTime / animationLength;
			var scale = Mathf.Lerp(1.1f, 1f, t);
			statName.transform.localScale = new Vector2(scale, scale);
			statValue.transform.localScale = new Vector2(scale, scale);
			if (useColor) {
				statName.color = Color.Lerp(redColor, defaultNameColor, t);
				statValue.color = Color.Lerp(redColor, defaultValueColor, t);
			}
			animationTime -= Time.deltaTime;
			yield return null;
		}

		// Exact reset, since the last frame can stop short of scale 1.
		statValue.transform.localScale = new Vector2(1f, 1f);
		statName.transform.localScale = new Vector2(1f, 1f);
		animating = false;

		if (useColor) {
			statName.color = defaultNameColor;
			statValue.color = defaultValueColor;
		}
	}
}
