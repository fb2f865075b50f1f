/*
 * Every test calls Game.Start to load a scene, advances frames or seconds through Engine, and then
 * checks time scale, audio pause, glyph layout and pooling in the bitmap font, cross-fades, and
 * Escape handling. Font and Glyphs read the selected label and the Image children of one of its
 * lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Pause and mute, the bitmap font, close by Escape.</summary>
public class UiTests
{
	[Fact]
	public void PauseStopsTimeAudioAndTheCubeAndRestoresTheEarlierScale()
	{
		Game.Start(1);
		Transform cube = Game.Node("Cube").transform;
		float angle = cube.eulerAngles.y;
		Engine.Run(1);
		// With time scale 1, one second turns the cube 50 degrees. The comparison is checked to
		// two decimal places.
		Assert.Equal(angle + 50, cube.eulerAngles.y, 2);

		Time.timeScale = 0.5f;
		TGTools.PauseGame(true);
		// A second pause must not overwrite the saved 0.5 scale. If it did, unpausing would
		// restore 0 instead of 0.5.
		TGTools.PauseGame(true);
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		angle = cube.eulerAngles.y;
		Engine.Run(1);
		Assert.Equal(angle, cube.eulerAngles.y);
		// The real delta still measures one frame step while the time scale is 0.
		Assert.Equal(Engine.FrameStep, TGTools.realDeltaTime, 4);
		TGTools.PauseGame(false);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(AudioListener.pause);
	}

	static UIBitmapFont Font { get { return Game.Node("SelectedFont").GetComponent<UIBitmapFont>(); } }

	static IEnumerable<Image> Glyphs(Transform line)
	{
		return Enumerable.Range(0, line.childCount).Select(i => line.GetChild(i).GetComponent<Image>());
	}

	[Fact]
	public void BitmapFontBuildsALinePerTextLineFromPooledGlyphs()
	{
		Game.Start(1);
		UIBitmapFont font = Font;
		Transform pool = Object.FindObjectOfType<UIBitmapFontController>().transform;
		HashSet<Image> made = new HashSet<Image>(Glyphs(font.transform.GetChild(0)));
		// Tab, CR and é produce no glyphs, and the trailing newline adds no empty line. That
		// leaves two lines: 65 and 66 ('A', 'B') on the first, and 67 on the second.
		font.text = "\tAB\r\nC\u00e9\n";
		Engine.Frame();
		Assert.Equal(2, font.transform.childCount);
		Assert.Equal(new[] { "65", "66" }, Glyphs(font.transform.GetChild(0)).Select(g => g.sprite.name));
		Assert.Equal(new[] { "67" }, Glyphs(font.transform.GetChild(1)).Select(g => g.sprite.name));
		Image glyph = Glyphs(font.transform.GetChild(1)).Single();
		Assert.Equal(new Vector2(0.5f, 0.5f), glyph.rectTransform.pivot);
		Assert.Equal(new Vector2(8, 12), glyph.rectTransform.sizeDelta);
		// The three used glyphs come from the starting set. The rest return to the pool inactive.
		Assert.True(made.Count == pool.childCount + 3 && made.Contains(glyph));
		Assert.False(pool.GetChild(0).gameObject.activeSelf);

		Transform line = font.transform.GetChild(0);
		// Setting the same text again keeps the existing line object.
		font.text = "\tAB\r\nC\u00e9\n";
		Engine.Frame();
		Assert.Same(line, font.transform.GetChild(0));

		font.color = new Color(1, 0, 0, 0.5f);
		// The colour's alpha goes to the canvas group, and the glyphs take the whole colour.
		Assert.Equal(0.5f, font.canvasGroup.alpha);
		Assert.True(Glyphs(line).All(g => g.color == new Color(1, 0, 0, 0.5f)));
		// x spaces glyphs within a line, and y spaces the lines.
		font.spacing = new Vector2(3, 4);
		Assert.Equal(4, font.layoutGroup.spacing);
		Assert.Equal(3, line.GetComponent<HorizontalLayoutGroup>().spacing);
	}

	[Fact]
	public void BitmapFontCrossFadesInRealOrFrameTime()
	{
		Game.Start(1);
		UIBitmapFont font = Font;
		TGTools.PauseGame(true);
		// The unscaled fade advances while paused, so alpha is near half after 0.5 s.
		font.CrossFadeAlpha(0, 1, true);
		font.CrossFadeColor(Color.black, 1, true, false);
		Engine.Run(0.5f);
		Assert.InRange(font.canvasGroup.alpha, 0.4f, 0.6f);
		Engine.Run(0.6f);
		Assert.Equal(0, font.canvasGroup.alpha);
		Assert.True(Glyphs(font.transform.GetChild(0)).All(g => g.color == Color.black));

		TGTools.PauseGame(false);
		Engine.Frame();
		// After unpausing, a scaled-time fade also takes one second.
		font.CrossFadeAlpha(1, 1, false);
		Engine.Run(0.5f);
		Assert.InRange(font.canvasGroup.alpha, 0.4f, 0.6f);
		Engine.Run(0.6f);
		Assert.Equal(1, font.canvasGroup.alpha);
	}

	[Fact]
	public void BitmapFontMakesItsControllerWhenTheSceneHasNone()
	{
		Game.Start(0);
		// Scene 0 has no controller, so the label creates one with an empty pool.
		UIBitmapFont font = new GameObject("Label").AddComponent<UIBitmapFont>();
		Assert.Equal("UIBitmapFontController", font.fontController.name);
		Assert.Equal(0, font.fontController.transform.childCount);
	}

	[Fact]
	public void EscapeClicksTheActiveCloseButton()
	{
		Game.Start(1);
		Game.Click("CloseAdsButton");
		Assert.True(Game.Shown("RemoveAdsCanvas"));
		Assert.Equal(0, Time.timeScale);
		Engine.Press(KeyCode.Escape);
		Engine.Frame();
		Assert.False(Game.Shown("RemoveAdsCanvas"));
		Assert.Equal(1, Time.timeScale);

		// A held Escape is not a new press, so the canvas shown later stays open.
		Engine.Hold(KeyCode.Escape);
		Game.Click("TestShowInterstitial");
		Engine.Run(1.2f);
		Engine.Release(KeyCode.Escape);
		Assert.True(Game.Shown("RemoveAdsCanvas"));
	}
}
