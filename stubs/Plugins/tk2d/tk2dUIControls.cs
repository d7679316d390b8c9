// Stand-in for 2D Toolkit (tk2d): UI controls (scrollable area, progress bar, text input, toggle button and group, tween item).
using System;
using UnityEngine;

/// <summary>
/// This area moves only when code sets Value, ContentLength or VisibleAreaLength. 2D Toolkit's area
/// also scrolls on drag, swipe and scroll bar input.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }

	public GameObject contentContainer;
	public Axes scrollAxes = Axes.YAxis;
	[SerializeField] float contentLength = 1f;
	[SerializeField] float visibleAreaLength = 1f;
	float percent;
	public event Action<tk2dUIScrollableArea> OnScroll;

	public float ContentLength
	{
		get { return contentLength; }
		set
		{
			contentLength = Mathf.Max(value, 0f);
			Apply();
		}
	}

	public float VisibleAreaLength
	{
		get { return visibleAreaLength; }
		set
		{
			visibleAreaLength = value;
			Apply();
		}
	}

	// Scroll position, 0 (start) to 1 (end); setting it moves the content and raises OnScroll.
	public float Value
	{
		get { return percent; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == percent) return;
			percent = v;
			Apply();
			if (OnScroll != null) OnScroll(this);
		}
	}

	public void SetScrollPercentWithoutEvent(float value)
	{
		percent = Mathf.Clamp01(value);
		Apply();
	}

	void Apply()
	{
		if (contentContainer == null) return;
		float offset = Mathf.Max(contentLength - visibleAreaLength, 0f) * percent;
		Transform t = contentContainer.transform;
		Vector3 p = t.localPosition;
		if (scrollAxes == Axes.YAxis) p.y = offset;
		else p.x = -offset;
		t.localPosition = p;
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public tk2dSlicedSprite slicedSpriteBar;
	public Transform scalableBar;
	public event Action OnProgressComplete;
	[SerializeField] float percent;
	float fullWidth = -1f;

	public float Value
	{
		get { return percent; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == percent) return;
			percent = v;
			if (scalableBar != null)
			{
				Vector3 s = scalableBar.localScale;
				scalableBar.localScale = new Vector3(percent, s.y, s.z);
			}
			if (slicedSpriteBar != null)
			{
				if (fullWidth < 0f) fullWidth = slicedSpriteBar.dimensions.x;
				slicedSpriteBar.dimensions = new Vector2(fullWidth * percent, slicedSpriteBar.dimensions.y);
			}
			if (percent == 1f && OnProgressComplete != null) OnProgressComplete();
		}
	}
}

// Text field; the on-screen keyboard is the host's: it calls SetKeyboardText / SubmitKeyboard.
public class tk2dUITextInput : MonoBehaviour
{
	public tk2dTextMesh inputLabel;
	public tk2dTextMesh emptyDisplayLabel;
	public string emptyDisplayText = string.Empty;
	public int maxCharacterLength = 30;
	public TouchScreenKeyboardType KeyboardTypeKind = TouchScreenKeyboardType.Default;
	public tk2dUIItem selectionBtn;
	public event Action<tk2dUITextInput> OnTextChange;
	string text = string.Empty;
	bool keyboardDone;
	TouchScreenKeyboard keyboard;

	// A tap on the field opens the device keyboard; what is typed there shows as it is typed, and
	// its Done closes it as SubmitKeyboard does.
	void Start()
	{
		if (selectionBtn != null) selectionBtn.OnClick += () => keyboard = TouchScreenKeyboard.Open(text, KeyboardTypeKind);
	}

	void Update()
	{
		if (keyboard == null) return;
		Text = keyboard.text;
		if (keyboard.done) { keyboard = null; keyboardDone = true; }
	}

	public string Text
	{
		get { return text; }
		set
		{
			string v = value ?? string.Empty;
			if (v.Length > maxCharacterLength) v = v.Substring(0, maxCharacterLength);
			if (v == text) return;
			text = v;
			Refresh();
			if (OnTextChange != null) OnTextChange(this);
		}
	}

	void Refresh()
	{
		if (inputLabel != null) inputLabel.text = text;
		if (emptyDisplayLabel != null)
		{
			emptyDisplayLabel.text = emptyDisplayText;
			emptyDisplayLabel.gameObject.SetActive(text.Length == 0);
		}
	}

	public void SubmitKeyboard(string typed)
	{
		Text = typed;
		keyboardDone = true;
	}

	// True once after the keyboard was closed with Done.
	public bool KeyboardDone()
	{
		bool done = keyboardDone;
		keyboardDone = false;
		return done;
	}

	public void InputTextReset()
	{
		keyboardDone = false;
		Text = string.Empty;
	}
}

public class tk2dUIToggleButton : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public GameObject onStateGO;
	public GameObject offStateGO;
	[SerializeField] bool isOn = true;
	internal bool inToggleGroup;
	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			SetState();
			if (OnToggle != null) OnToggle(this);
		}
	}

	void OnEnable()
	{
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null) uiItem.OnClick += ButtonToggle;
		SetState();
	}

	void OnDisable()
	{
		if (uiItem != null) uiItem.OnClick -= ButtonToggle;
	}

	void ButtonToggle()
	{
		if (!isOn || !inToggleGroup) IsOn = !isOn;
	}

	void SetState()
	{
		if (onStateGO != null) onStateGO.SetActive(isOn);
		if (offStateGO != null) offStateGO.SetActive(!isOn);
	}
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	public tk2dUIToggleButton[] toggleBtns = new tk2dUIToggleButton[0];
	[SerializeField] int selectedIndex;
	public event Action<tk2dUIToggleButtonGroup> OnChange;

	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			if (selectedIndex == value) return;
			selectedIndex = value;
			Apply();
			if (OnChange != null) OnChange(this);
		}
	}

	void Awake()
	{
		foreach (tk2dUIToggleButton btn in toggleBtns)
		{
			if (btn == null) continue;
			btn.inToggleGroup = true;
			btn.OnToggle += ButtonToggled;
		}
		Apply();
	}

	void ButtonToggled(tk2dUIToggleButton btn)
	{
		if (btn.IsOn) SelectedIndex = Array.IndexOf(toggleBtns, btn);
	}

	void Apply()
	{
		for (int i = 0; i < toggleBtns.Length; i++)
			if (toggleBtns[i] != null) toggleBtns[i].IsOn = i == selectedIndex;
	}
}

// Shrinks its item while pressed and restores the scale on release.
public class tk2dUITweenItem : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public Vector3 onDownScale = new Vector3(0.9f, 0.9f, 0.9f);
	Vector3 onUpScale;
	bool down;

	void OnEnable()
	{
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		if (uiItem == null) return;
		uiItem.OnDown += ButtonDown;
		uiItem.OnRelease += ButtonRelease;
	}

	void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnDown -= ButtonDown;
			uiItem.OnRelease -= ButtonRelease;
		}
		ButtonRelease();
	}

	/// <summary>
	/// The pressed scale is set at once here, unlike 2D Toolkit's tween item, which animates the
	/// scale over a short duration.
	/// </summary>
	void ButtonDown()
	{
		if (down) return;
		down = true;
		onUpScale = transform.localScale;
		transform.localScale = Vector3.Scale(onUpScale, onDownScale);
	}

	void ButtonRelease()
	{
		if (!down) return;
		down = false;
		transform.localScale = onUpScale;
	}
}
