/*
 * Maps characters to sprites for each font and hands out Image objects to UIBitmapFont, reusing
 * deactivated objects parked under this transform before it creates new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FontType {
	public string fontName;
	public Sprite[] fontCharacters;
	public Dictionary<char, Sprite> dict;

	/// <summary>
	/// Sprite names must be decimal character codes, so a sprite named 65 maps to 'A'. A
	/// non-numeric name makes int.Parse throw, a repeated code makes Add throw, and null slots are
	/// skipped.
	/// </summary>
	public void CreateDictionary() {
		dict = new Dictionary<char, Sprite>();
		for (int i = 0; i < fontCharacters.Length; i++) {
			if (fontCharacters[i] != null) {
				dict.Add((char)int.Parse(fontCharacters[i].name), fontCharacters[i]);
			}
		}
	}
}

public class UIBitmapFontController : MonoBehaviour {
	public FontType[] fonts;

	private void Start() {
	}

	public string[] GetFontNames() {
		string[] names = new string[fonts.Length];
		for (int i = 0; i < names.Length; i++) {
			names[i] = fonts[i].fontName;
		}
		return names;
	}

	public Transform GetSprite(char character, int fontIndex, Color color) {
		if (fonts == null || fonts.Length == 0 || fontIndex < 0 || fontIndex >= fonts.Length) {
			return null;
		}
		// Unity does not serialize Dictionary, so the lookup is built lazily on first use.
		if (fonts[fontIndex].dict == null) {
			fonts[fontIndex].CreateDictionary();
		}
		if (!fonts[fontIndex].dict.ContainsKey(character)) {
			return null;
		}

		GameObject spriteObject = null;
		// Takes the first pooled child; UIBitmapFont then reparents it, which takes it out of the
		// pool.
		if (transform.childCount > 0) {
			spriteObject = transform.GetChild(0).gameObject;
		} else {
			spriteObject = new GameObject();
			spriteObject.AddComponent<RectTransform>();
			spriteObject.AddComponent<CanvasRenderer>();
		}

		Image image = spriteObject.GetComponent<Image>();
		if (image == null) {
			image = spriteObject.AddComponent<Image>();
		}
		image.raycastTarget = false;
		image.preserveAspect = true;
		image.sprite = fonts[fontIndex].dict[character];
		image.color = color;

		RectTransform rectTransform = spriteObject.GetComponent<RectTransform>();
		// Sprite pivots are in pixels. Dividing by the rect size gives the normalized pivot, so
		// pivot (8,4) in a 16x8 sprite becomes (0.5,0.5).
		Vector2 pivot = fonts[fontIndex].dict[character].pivot;
		pivot.x /= image.sprite.rect.size.x;
		pivot.y /= image.sprite.rect.size.y;
		rectTransform.pivot = pivot;

		image.SetNativeSize();
		spriteObject.SetActive(true);
		return spriteObject.transform;
	}
}
