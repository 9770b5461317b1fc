/*
 * Lays out a row of star images across a container and shows a tier by swapping each star between
 * a filled and an empty sprite. CreateStars makes every star a square as tall as the container and
 * spreads totalStars across its width with equal gaps. It keeps the created Images in starImages
 * so that SetFilledInStars can later change sprites without rebuilding, which means one of the two
 * initialize methods must run first. The sprite pair comes from largeSprites, mediumSprites or
 * smallSprites, chosen by starSpriteSize.
 */
using Game.Extensions;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleSkillTierStars : MonoBehaviour {

  public GameObject starPrefab;
  public enum StarSize {
    Small, Medium, Large
  };
  public StarSize starSpriteSize = DEFAULT_STAR_SIZE;

  public SkillTierStarSprites largeSprites;
  public SkillTierStarSprites mediumSprites;
  public SkillTierStarSprites smallSprites;

  public int totalStars = DEFAULT_STAR_TOTAL;
  public int filledStarsInPreview = DEFAULT_FILLED_STARS;

  public RectTransform starContainer;

  private List<Image> starImages;
  private static Vector2 STAR_PIVOT = new Vector2(0, 0.5f);

  private const StarSize DEFAULT_STAR_SIZE = StarSize.Medium;
  private const string STAR_OBJ_NAME = "TierStar";
  private const int DEFAULT_STAR_TOTAL = 3;
  private const int DEFAULT_FILLED_STARS = 1;

  public void Initialize(int filledStars) {
    // Removes every existing child of starContainer before building, so calling Initialize again
    // does not stack a second row; the editor variant skips this step.
    ClearStars();
    CreateStars(filledStars);
  }

  public void InitializeInEditor(int filledStars) {
    CreateStars(filledStars);
  }

  public void SetFilledInStars(int filledStars) {
    SkillTierStarSprites spritesForSize = GetSpritesForSelectedSize();
    // starImages is only created by CreateStars, so this loop needs a prior Initialize or
    // InitializeInEditor call.
    for (int i = 0; i < starImages.Count; i++) {
      Image starImage = starImages[i];
      // Stars are numbered from 1, so with filledStars 2 the loop fills indices 0 and 1 and leaves
      // index 2 empty.
      Sprite star = GetSpriteForStar(spritesForSize, i + 1, filledStars);
      starImage.sprite = star;
    }
  }

  private void CreateStars(int filledStars) {
    starImages = new List<Image>();

    SkillTierStarSprites spritesForSize = GetSpritesForSelectedSize();
    float starSize = GetStarSize(starContainer.rect);
    float starOffset = GetStarOffset(starSize, starContainer.rect);

    for (int i = 0; i < totalStars; i++) {
      Sprite star = GetSpriteForStar(spritesForSize, i + 1, filledStars);
      Image starImage = CreateStar(starSize, starOffset, star, i);
      starImages.Add(starImage);
    }
  }

  private Image CreateStar(float starSize, float starOffset, Sprite sprite, int index) {
    Image starImage = starPrefab.InstantiatePrefab<Image>(STAR_OBJ_NAME + index, starContainer);
    starImage.sprite = sprite;
    RectTransform imageTransform = starImage.gameObject.GetRectTransform();
    imageTransform.sizeDelta = new Vector2(starSize, starSize);
    imageTransform.SetAnchoredPositionY(0);
    // Each star's left offset is its index times one star plus one gap; with size 20 and gap 20
    // the stars sit at x 0, 40 and 80.
    imageTransform.SetAnchoredPositionX(index * (starSize + starOffset));

    return starImage;
  }

  private float GetStarSize(Rect containerRect) {
    return containerRect.height;
  }

  private float GetStarOffset(float starSize, Rect containerRect) {
    // Splits the width left over after the stars into totalStars-1 equal gaps, so the last star
    // ends at the container's right edge: width 100, height 20 and 3 stars give (100-60)/2 = 20.
    // With one star or fewer the gap is 0, which avoids dividing by zero; stars wider in total
    // than the container give a negative gap and overlap.
    return totalStars > 1 ? (containerRect.width - (starSize * totalStars)) / (totalStars - 1) : 0;
  }

  private Sprite GetSpriteForStar(SkillTierStarSprites starSprites, int starNumber, int filledStars) {
		// Any filledStars of 0 or less shows every star empty, and a value at or above totalStars
		// shows every star filled.
		return starNumber <= filledStars ? starSprites.filledStar : starSprites.emptyStar;
  }

  private SkillTierStarSprites GetSpritesForSelectedSize() {
    switch (starSpriteSize) {
      case StarSize.Large:
        return largeSprites;
      case StarSize.Medium:
        return mediumSprites;
      case StarSize.Small:
        return smallSprites;
      default:
        return null;
    }
  }

  private void ClearStars() {
    // Iterates all children of starContainer, not only the stars that CreateStars made.
    foreach (Transform starTransform in starContainer) {
      Object.Destroy(starTransform.gameObject);
    }
  }

  [System.Serializable]
  public class SkillTierStarSprites {
    public Sprite filledStar;
    public Sprite emptyStar;
  }
}
