/*
 * Draws a string as bitmap text in a uGUI layout. Each text line becomes a child with a
 * HorizontalLayoutGroup, each character becomes an Image from UIBitmapFontController.GetSprite,
 * and this object's VerticalLayoutGroup and ContentSizeFitter stack the lines and size the object
 * to fit. A rebuild parks the old character objects, deactivated, under the controller, where
 * GetSprite reuses them, so the controller serves as a pool shared by all instances. Awake fills
 * the component references that the other methods rely on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Running in edit mode lets the text rebuild in the editor, which is why UpdateText uses
/// DestroyImmediate when not playing.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(VerticalLayoutGroup))]
[RequireComponent(typeof(ContentSizeFitter))]
[RequireComponent(typeof(UIBitmapFontCrossFade))]
public class UIBitmapFont : MonoBehaviour {
	public UIBitmapFontController fontController;
	/// <summary>
	/// Index into the controller's fonts. An out-of-range index makes GetSprite return null, so no
	/// characters appear.
	/// </summary>
	[HideInInspector]
	public int fontIndex;
	[HideInInspector]
	public VerticalLayoutGroup layoutGroup;
	[HideInInspector]
	public ContentSizeFitter contentFilter;
	[HideInInspector]
	public CanvasGroup canvasGroup;
	[HideInInspector]
	public UIBitmapFontCrossFade crossFade;

	[SerializeField]
	[HideInInspector]
	private string _text = string.Empty;
	[SerializeField]
	[HideInInspector]
	private Color _color = Color.white;
	[SerializeField]
	[HideInInspector]
	private Vector2 _spacing = Vector2.zero;

	/// <summary>
	/// Stripped from both ends of the whole text and of each line. A newline at either end is
	/// removed before splitting, but newlines inside the text still split lines.
	/// </summary>
	[HideInInspector]
	public char[] charsToTrim = new char[] { '\t', '\r', '\u0007', '\u0008', '\u000C', '\u000B', '\u000C', '\n' };

	[SerializeField]
	[HideInInspector]
	public string text {
		get {
			return _text;
		}
		// UpdateText has to run before _text is assigned, because it rebuilds only when the stored
		// value differs from the new one.
		set {
			UpdateText(value, false);
			_text = value;
		}
	}

	[SerializeField]
	[HideInInspector]
	public Color color {
		get {
			return _color;
		}
		set {
			UpdateColor(value);
			_color = value;
		}
	}

	[SerializeField]
	[HideInInspector]
	public Vector2 spacing {
		get {
			return _spacing;
		}
		set {
			UpdateSpacing(value);
			_spacing = value;
		}
	}

	/// <summary>
	/// Finds or adds each helper component. Its settings are applied only when the reference was
	/// empty, so references already set in the inspector keep their own settings. If the scene has
	/// no controller, a new one is created.
	/// </summary>
	private void Awake() {
		if (fontController == null) {
			fontController = FindObjectOfType<UIBitmapFontController>();
			if (fontController == null) {
				GameObject controllerObject = new GameObject("UIBitmapFontController");
				fontController = controllerObject.AddComponent<UIBitmapFontController>();
			}
		}
		if (layoutGroup == null) {
			layoutGroup = GetComponent<VerticalLayoutGroup>();
			if (layoutGroup == null) {
				layoutGroup = gameObject.AddComponent<VerticalLayoutGroup>();
			}
			layoutGroup.childForceExpandHeight = false;
			layoutGroup.childForceExpandWidth = false;
			layoutGroup.childAlignment = TextAnchor.UpperCenter;
		}
		if (contentFilter == null) {
			contentFilter = GetComponent<ContentSizeFitter>();
			if (contentFilter == null) {
				contentFilter = gameObject.AddComponent<ContentSizeFitter>();
			}
			contentFilter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			contentFilter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		}
		if (canvasGroup == null) {
			canvasGroup = GetComponent<CanvasGroup>();
			if (canvasGroup == null) {
				canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;
			// Ignores parent CanvasGroups and takes no input, so the text is display-only and its
			// alpha is set here alone.
			canvasGroup.ignoreParentGroups = true;
		}
		if (crossFade == null) {
			crossFade = GetComponent<UIBitmapFontCrossFade>();
			if (crossFade == null) {
				crossFade = gameObject.AddComponent<UIBitmapFontCrossFade>();
			}
		}
	}

	private void Start() {
	}

	public void UpdateText(string newText, bool forceUpdate = false) {
		// && binds before ||, so forceUpdate alone triggers a rebuild; otherwise both strings must
		// be non-null and differ.
		if (_text != null && newText != null && _text != newText || forceUpdate) {
			if (fontController == null) {
				fontController = FindObjectOfType<UIBitmapFontController>();
			}
			_text = newText;

			// Walks the children backward because SetParent removes each one from the list being
			// indexed.
			for (int lineIndex = transform.childCount - 1; lineIndex > -1; lineIndex--) {
				Transform line = transform.GetChild(lineIndex);
				for (int charIndex = line.childCount - 1; charIndex > -1; charIndex--) {
					line.GetChild(charIndex).gameObject.SetActive(false);
					line.GetChild(charIndex).SetParent(fontController.transform, false);
				}
				if (Application.isPlaying) {
					Destroy(line.gameObject);
				} else {
					DestroyImmediate(line.gameObject);
				}
			}

			// Example: a newline, AB, two newlines, C and a newline trim and split into "AB", ""
			// and "C", which gives three line objects, the middle one empty.
			string[] lines = newText.Trim(charsToTrim).Split(new char[] { '\n' });
			for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++) {
				lines[lineIndex] = lines[lineIndex].Trim(charsToTrim);

				GameObject lineObject = new GameObject();
				lineObject.AddComponent<RectTransform>();
				HorizontalLayoutGroup lineLayout = lineObject.AddComponent<HorizontalLayoutGroup>();
				lineLayout.childForceExpandHeight = false;
				lineLayout.childForceExpandWidth = false;
				lineLayout.childAlignment = TextAnchor.UpperCenter;
				lineLayout.spacing = _spacing.x;
				lineObject.transform.SetParent(transform, false);

				for (int charIndex = 0; charIndex < lines[lineIndex].Length; charIndex++) {
					// Characters the font lacks come back as null and are skipped, which leaves no
					// gap in the line.
					Transform character = fontController.GetSprite(lines[lineIndex][charIndex], fontIndex, _color);
					if (character != null) {
						character.SetParent(lineObject.transform, false);
					}
				}
			}
		}
	}

	/// <summary>
	/// The y value spaces the lines and x spaces the characters in every line. This expects Awake
	/// to have set layoutGroup.
	/// </summary>
	public void UpdateSpacing(Vector2 _newSpacing) {
		_spacing = _newSpacing;
		layoutGroup.spacing = _spacing.y;
		for (int lineIndex = 0; lineIndex < transform.childCount; lineIndex++) {
			transform.GetChild(lineIndex).GetComponent<HorizontalLayoutGroup>().spacing = _spacing.x;
		}
	}

	public void UpdateColor(Color _newColor) {
		if (_color != _newColor) {
			if (canvasGroup == null) {
				canvasGroup = GetComponent<CanvasGroup>();
			}
			_color = _newColor;
			canvasGroup.alpha = _newColor.a;
			for (int lineIndex = 0; lineIndex < transform.childCount; lineIndex++) {
				for (int charIndex = 0; charIndex < transform.GetChild(lineIndex).childCount; charIndex++) {
					transform.GetChild(lineIndex).GetChild(charIndex).GetComponent<Image>().color = _newColor;
				}
			}
		}
	}

	/// <summary>
	/// Character Images tween only RGB here (useAlpha false). Alpha is faded on the CanvasGroup
	/// when useAlpha is set, and _color stays unchanged.
	/// </summary>
	public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
		if (canvasGroup == null) {
			canvasGroup = GetComponent<CanvasGroup>();
		}
		if (useAlpha) {
			CrossFadeAlpha(targetColor.a, duration, ignoreTimeScale);
		}
		for (int lineIndex = 0; lineIndex < transform.childCount; lineIndex++) {
			for (int charIndex = 0; charIndex < transform.GetChild(lineIndex).childCount; charIndex++) {
				transform.GetChild(lineIndex).GetChild(charIndex).GetComponent<Image>().CrossFadeColor(targetColor, duration, ignoreTimeScale, false);
			}
		}
	}

	public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
		if (canvasGroup == null) {
			canvasGroup = GetComponent<CanvasGroup>();
		}
		crossFade.CrossFadeAlpha(canvasGroup, alpha, duration, ignoreTimeScale);
	}
}
