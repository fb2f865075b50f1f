/*
 * Fades a CanvasGroup's alpha with a coroutine, storing the fade settings in fields that
 * ProcessFade reads.
 */
using System.Collections;
using UnityEngine;

public class UIBitmapFontCrossFade : MonoBehaviour {
	private CanvasGroup canvasGroup;
	private float endAlpha;
	private float step;
	private bool ignoreTimeScale;
	private float startAlpha;
	private float duration;

	private void Start() {
	}

	public void CrossFadeAlpha(CanvasGroup _canvasGroup, float _alpha, float _duration, bool _ignoreTimeScale) {
		canvasGroup = _canvasGroup;
		duration = _duration;
		// The frame time is sampled only once. Without ignoreTimeScale, each frame advances by
		// this fixed step, so a 1 s fade at 0.02 takes about 50 frames.
		step = Time.deltaTime;
		ignoreTimeScale = _ignoreTimeScale;
		endAlpha = _alpha;
		startAlpha = canvasGroup.alpha;
		StartCoroutine(ProcessFade());
	}

	public IEnumerator ProcessFade() {
		float count = 0f;
		do {
			canvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, count / duration);
			if (ignoreTimeScale) {
				count += Time.unscaledDeltaTime;
				yield return null;
			} else {
				count += step;
				yield return new WaitForEndOfFrame();
			}
		} while (count <= duration);
		// Sets the exact target, since the last lerp may stop short of it.
		canvasGroup.alpha = endAlpha;
		yield return null;
	}
}
