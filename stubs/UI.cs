// Stand-in for the engine's UI (UnityEngine.UI, and Canvas/CanvasGroup in UnityEngine): nothing is
// drawn or laid out; the parts keep their state, buttons and sliders fire their events.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	[RequireComponent(typeof(RectTransform))]
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		static Material defaultMaterial;
		public Color color = Color.white;
		[SerializeField] Material m_Material;

		public Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial ?? (defaultMaterial = new Material("Default UI Material")); }
			set { m_Material = value; }
		}

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		/// <summary>The graphic to tint; the object's Image until set.</summary>
		public Graphic targetGraphic
		{
			// The getter falls back to the object's Image when none is set; Unity's getter only
			// returns the assigned graphic, which the editor fills when the component is reset.
			get { return m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Image>()); }
			set { m_TargetGraphic = value; }
		}

		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] float m_Value, m_MinValue, m_MaxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }

		/// <summary>Clamped to minValue..maxValue; a change invokes onValueChanged.</summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (v == m_Value)
					return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : MonoBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100, 100), spacing;
	}
}
