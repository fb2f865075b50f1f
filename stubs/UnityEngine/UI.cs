// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events) and for TextMesh Pro:
// the components and values the scripts set and read. No layout and no rendering.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// Most types here are property bags that scripts set and read. The behaviour lives in two
	/// places: UnityEvent, which calls saved listeners before runtime ones over array snapshots,
	/// and the colour fade in Graphic, which runs as a coroutine.
	/// </summary>
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public float scaleFactor { get; set; } = 1;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public class CanvasRenderer : Component { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> persistent = new List<UnityAction>();
		readonly List<UnityAction> runtime = new List<UnityAction>();

		/// <summary>The host's wiring, as saved in a scene or prefab; RemoveAllListeners keeps it.</summary>
		public void AddPersistentListener(UnityAction call) { persistent.Add(call); }

		public void AddListener(UnityAction call) { runtime.Add(call); }

		public void RemoveAllListeners() { runtime.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in persistent.ToArray())
				call();
			foreach (UnityAction call in runtime.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>Fades the colour over the duration (alpha too when useAlpha).</summary>
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			if (!useAlpha)
				targetColor.a = color.a;
			if (duration <= 0 || !gameObject.activeInHierarchy)
			{
				color = targetColor;
				return;
			}
			StartCoroutine(Fade(color, targetColor, duration, ignoreTimeScale));
		}

		IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
		{
			for (float t = 0; t < duration; t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
			{
				float k = t / duration;
				color = new Color(from.r + (to.r - from.r) * k, from.g + (to.g - from.g) * k, from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k);
				yield return null;
			}
			color = to;
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
		public bool preserveAspect { get; set; }

		public void SetNativeSize()
		{
			if (sprite != null && rectTransform != null)
				rectTransform.sizeDelta = sprite.rect.size;
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
		public bool interactable { get; set; } = true;
	}

	public class CanvasScaler : Behaviour { }

	public class HorizontalOrVerticalLayoutGroup : Behaviour
	{
		public float spacing { get; set; }
		public bool childForceExpandWidth { get; set; } = true;
		public bool childForceExpandHeight { get; set; } = true;
		public TextAnchor childAlignment { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class ContentSizeFitter : Behaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }

		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text { get; set; } = string.Empty;
	}
}
