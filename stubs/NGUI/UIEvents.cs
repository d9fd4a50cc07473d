// Stands in for NGUI 3's event classes (UICamera, UIButtonMessage, UIEventListener, EventDelegate, UIInput, UIPopupList, UIProgressBar, UISlider), written from how src/ calls them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static bool mNotifying = false;

	/// <summary>タッチ等のイベントを go に SendMessage で知らせる (OnPress / OnClick ...)</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (mNotifying || go == null || !go.activeInHierarchy)
		{
			return;
		}
		mNotifying = true;
		try
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			mNotifying = false;
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	/// <summary>
	/// Only three triggers; NGUI's UIButtonMessage also has OnMouseOver, OnMouseOut and
	/// OnDoubleClick.
	/// </summary>
	public enum Trigger { OnClick, OnPress, OnRelease }

	[NonSerialized] public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
		{
			Send();
		}
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName))
		{
			return;
		}
		if (target == null)
		{
			target = gameObject;
		}
		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
			{
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	/// <summary>
	/// The only delegate kept here; NGUI's listener has others (press, hover, drag, select) that
	/// this one never calls.
	/// </summary>
	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}

[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	/// <summary>対象のメソッド (非公開も) を引数なしで呼ぶ</summary>
	public bool Execute()
	{
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
		{
			return false;
		}
		MethodInfo method = null;
		for (Type type = mTarget.GetType(); type != null && method == null; type = type.BaseType)
		{
			method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		}
		if (method == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + "." + mMethodName + " not found");
			return false;
		}
		try
		{
			method.Invoke(mTarget, null);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i] != null)
			{
				list[i].Execute();
			}
		}
	}
}

/// <summary>
/// Reads no keyboard: unlike NGUI's input field, text arrives only through value, and Submit must
/// be called directly, as the Player's input command does.
/// </summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	/// <summary>入力できる文字数 (0 は無制限)</summary>
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText = "";
	bool mDoInit = true;

	/// <summary>入力文字列。変わると label を書き換えて onChange を呼ぶ</summary>
	public string value
	{
		get
		{
			Init();
			return mValue;
		}
		set
		{
			Init();
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit)
			{
				value = value.Substring(0, characterLimit);
			}
			if (mValue != value)
			{
				mValue = value;
				UpdateLabel();
				if (current == null)
				{
					current = this;
					EventDelegate.Execute(onChange);
					current = null;
				}
			}
		}
	}

	public string defaultText
	{
		get
		{
			Init();
			return mDefaultText;
		}
		set
		{
			Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	/// <summary>入力の確定 (リターンキー): onSubmit を呼ぶ</summary>
	public void Submit()
	{
		if (gameObject.activeInHierarchy && current == null)
		{
			current = this;
			EventDelegate.Execute(onSubmit);
			current = null;
		}
	}

	void Init()
	{
		if (mDoInit)
		{
			mDoInit = false;
			if (label != null)
			{
				mDefaultText = label.text;
			}
		}
	}

	void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
		}
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;
	GameObject mChild;

	/// <summary>選ばれた項目。変わると onChange を呼ぶ</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (value != null)
				{
					UIPopupList before = current;
					current = this;
					EventDelegate.Execute(onChange);
					current = before;
				}
			}
		}
	}

	void OnClick()
	{
		if (mChild == null)
		{
			Show();
		}
	}

	public void Clear()
	{
		items.Clear();
	}

	/// <summary>項目ごとのラベルを並べたドロップダウンを子に作る。項目を押すとそれを選んで閉じる</summary>
	public void Show()
	{
		if (mChild != null || items.Count == 0 || !gameObject.activeInHierarchy)
		{
			return;
		}
		// Unlike NGUI's popup, the list has no background, highlight or atlas sprites and is not
		// placed by font size: each item is a bare UILabel 20 units below the last, so the third
		// item sits at y = -40.
		mChild = new GameObject("Drop-down List");
		mChild.layer = gameObject.layer;
		mChild.transform.parent = transform;
		mChild.transform.localPosition = Vector3.zero;
		mChild.transform.localRotation = Quaternion.identity;
		mChild.transform.localScale = Vector3.one;
		for (int i = 0; i < items.Count; ++i)
		{
			string item = items[i];
			GameObject go = new GameObject(item);
			go.layer = mChild.layer;
			go.transform.parent = mChild.transform;
			go.transform.localPosition = new Vector3(0f, -20f * i, 0f);
			go.transform.localScale = Vector3.one;
			go.AddComponent<UILabel>().text = item;
			UIEventListener.Get(go).onClick = delegate(GameObject g)
			{
				value = item;
				Close();
			};
		}
	}

	public void Close()
	{
		if (mChild != null)
		{
			NGUITools.Destroy(mChild);
			mChild = null;
		}
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	/// <summary>0〜1 の値。変わると onChange を呼ぶ</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue != val)
			{
				mValue = val;
				if (current == null)
				{
					current = this;
					EventDelegate.Execute(onChange);
					current = null;
				}
			}
		}
	}
}

/// <summary>
/// No thumb or drag handling here, unlike NGUI's slider; value changes only when set.
/// </summary>
public class UISlider : UIProgressBar
{
}
