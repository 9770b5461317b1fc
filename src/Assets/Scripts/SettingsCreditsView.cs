/*
 * Builds the credits screen: creates a fixed list of six sections, instantiates a section view for
 * each under the sections container, stacks them downward by their reported heights plus padding,
 * then extends the scrollable content container by the total. CreditSection holds a role, names
 * and an optional subtitle, built by static factories from the string constants in CreditRole,
 * CreditName and CreditSubtitle.
 */
using Game.Extensions;

using UnityEngine;
using UnityEngine.UI;

public class SettingsCreditsView : MonoBehaviour {

	/// <summary>
	/// Vertical gap after each section, including the last.
	/// </summary>
	private const float CREDITS_SECTION_PADDING = 30;

	public GameObject creditSectionPrefab;

	public RectTransform sectionsContainer;

	public RectTransform contentContainer;	

	private CreditSection[] creditsSections;

	private SettingsCreditsSectionView[] creditSectionViews;

	public void Initialize() {
		// Order here is the display order, top to bottom.
		creditsSections = new CreditSection[] {
			CreditSection.Direction(),
			CreditSection.Developers(),
			CreditSection.Designers(),
			CreditSection.Writing(),
			CreditSection.Thanks(),
			CreditSection.Influences()
		};

		creditSectionViews = new SettingsCreditsSectionView[creditsSections.Length];

		// Running total of heights placed so far; the next section's top sits at its negative.
		var prevSectionHeight = 0f;

		// instantiate credits sections
		for(int i = 0; i < creditsSections.Length; i++) {
			var section = creditsSections[i];

			SettingsCreditsSectionView sectionView = CreateCreditsSection(section, prevSectionHeight);

			creditSectionViews[i] = sectionView;

			// Example: sections of height 100 and 80 put the first at 0 and the second at -130,
			// and the total after both is 100 + 30 + 80 + 30 = 240.
			prevSectionHeight = prevSectionHeight + CREDITS_SECTION_PADDING + sectionView.GetHeight();
		}

		// resize credits content container
		contentContainer.offsetMin = new Vector2(contentContainer.offsetMin.x, contentContainer.offsetMin.y - prevSectionHeight);
	}

	private SettingsCreditsSectionView CreateCreditsSection(CreditSection section, float prevSectionsHeight) {
		// The new object is named after the section's role string.
		SettingsCreditsSectionView view = creditSectionPrefab.InstantiatePrefab<SettingsCreditsSectionView>(section.role, sectionsContainer);
		// Must run before GetHeight, which counts the names this call creates.
		view.Initialize(section);

		var rt = view.gameObject.GetRectTransform();
		// Negative y places the section below the anchor by the height of everything above it.
		rt.SetAnchoredPositionY(-prevSectionsHeight);
		return view;
	}
}

public class CreditSection {

	public string role;

	private string subtitle;

	public string[] names;

	public CreditSection(string role, string[] names, string subtitle = null) {
		this.role = role;
		this.names = names;
		this.subtitle = subtitle;
	}

	public string Subtitle {
		// Empty and null both become null, so the section view hides the subtitle in either case.
		get { return string.IsNullOrEmpty(subtitle) ? null : subtitle; }
	}

	/// <summary>
	/// Each factory builds one fixed section from the constants below; only Influences adds a
	/// subtitle.
	/// </summary>
	public static CreditSection Direction() {
		return new CreditSection(
			CreditRole.DIRECTION,
			new string[] {
				CreditName.BRAVELIX
			}
		);
	}

	public static CreditSection Developers() {
		return new CreditSection(
			CreditRole.DEVELOPER,
			new string[] {
				CreditName.IXVATEC
			}
		);
	}

	public static CreditSection Designers() {
		return new CreditSection(
			CreditRole.DESIGNER,
			new string[] {
				CreditName.BRAVADOR
			}
		);
	}

	public static CreditSection Writing() {
		return new CreditSection(
			CreditRole.WRITING,
			new string[] {
				CreditName.DORVOTRA
			}
		);
	}

	public static CreditSection Thanks() {
		return new CreditSection(
			CreditRole.THANKS,
			new string[] {
				CreditName.IVE,
				CreditName.MIKE,
				CreditName.KASSANDRA,
				CreditName.PAUL,
				CreditName.SAMANTHA,
				CreditName.ADAM,
				CreditName.BLIGHTLESS
			}
		);
	}

	public static CreditSection Influences() {
		return new CreditSection(
			CreditRole.INFLUENCES,
			new string[] {
				CreditName.KITTENS,
				CreditName.CRANK,
				CreditName.ADARKROOM
			},
			CreditSubtitle.INFLUENCES
		);
	}
}

public static class CreditSubtitle {
	public static readonly string INFLUENCES = "Great Incremental Games That Inspired Us!";
}

public static class CreditRole {
	public static readonly string DIRECTION = "Game Direction";
	public static readonly string DEVELOPER = "Development";
	public static readonly string DESIGNER = "Game Design";
	public static readonly string WRITING = "Writing";
	public static readonly string THANKS = "Additional Thanks";
	public static readonly string INFLUENCES = "Inspiration";
}

public static class CreditName {
	public static readonly string IXVATEC = "Jordan Hale";
	public static readonly string BRAVELIX = "Morgan Ellis";
	public static readonly string DORVOTRA = "Casey Thorne";
	public static readonly string BRAVADOR = "Riley Brandt";
	public static readonly string ADAM = "Taylor Quinn";
	public static readonly string IVE = "Sam Verhoek";
	public static readonly string MIKE = "Drew Callan";
	public static readonly string KASSANDRA = "Avery Lind";
	public static readonly string PAUL = "Jamie Rocha";
	public static readonly string SAMANTHA = "Robin Castell";
	public static readonly string BLIGHTLESS = "Frostmark";
	public static readonly string KITTENS = "Kittens Game";
	public static readonly string CRANK = "Crank";
	public static readonly string ADARKROOM = "A Dark Room";
}
