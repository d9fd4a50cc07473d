/*
 * Switches a home-screen background between the scrolling main view and a texture view through
 * DisplayChanger slides. It also manages one extra background object loaded from Resources, chosen
 * by a HimeWork's attribute and rarity. SetTextureBack stores that work, which ShowHimeBackground
 * then uses. ShowHimeBackground reuses the loaded object when the computed path is unchanged, and
 * otherwise destroys it and loads a new one. OnDestroy removes whatever object remains.
 */
using System;
using UnityEngine;

public class HomeBackPanel : MonoBehaviour
{

	#region Member Variables
	[SerializeField] private HomeBackMain _backMain;
	[SerializeField] private HomeBackTexture _backTex;
	#endregion Member Variables
	GameObject background;
	private HimeWork work = null;
	/// <summary>
	/// Format slots take the attribute name and then the upper-cased rarity string, in that order.
	/// </summary>
	private static string BACK_PREFAB_PATH = "Shared/PrincessBackground/prefabs/princess_back_{0}_{1}";
	private string prefabPath = string.Empty;
	#region MonoBehaviour
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
	#endregion MonoBehaviour

	#region Public Method
	public void SetTextureBack(Texture2D tex,HimeWork pWork = null)
	{
		work = pWork;
		ShowHimeBackground(true);
		DisplayChanger.SwitchSlide(_backMain, _backTex, 0.2f, -1f, null);
	}

	public void SetMainBack()
	{
		ShowHimeBackground(false);
		DisplayChanger.SwitchSlide(_backTex, _backMain, 0.2f, 1f, null);
	}

	public void SwitchBlank()
	{
		ShowHimeBackground(false);
		DisplayChanger.SwitchSlide(_backMain, _backTex, 0.2f, -1f, null);
	}

	public void ShowHimeBackground(bool show)
	{
		if (show && work != null)
		{
			// prefabPath keeps the last loaded path, so a match means the current background
			// object already fits and only needs to be shown again.
			string backupPrefabPath = prefabPath;
			string rareString;
			string rareLetter;
			HomeHimeInformationDisplay.GetRarelityString(work.Rarelity,out rareString, out rareLetter);
			prefabPath = string.Format (BACK_PREFAB_PATH, work.Attribute.ToString (), rareString.ToUpper());
			if (prefabPath.CompareTo(backupPrefabPath) == 0)
			{
				background.SetActive(true);
			}
			else
			{
				if (background != null)
				{
					UnityEngine.Object.Destroy(background);
					background = null;
				}
				Debug.Log ("Load Background path:" + prefabPath);
				background = UnityEngine.Object.Instantiate(Resources.Load(prefabPath,typeof(GameObject))) as GameObject;
				// Parented to this panel's parent, so it sits beside the panel rather than inside
				// it.
				background.transform.parent = transform.parent;
				background.transform.localScale =Vector3.one;
				background.transform.localPosition = Vector3.zero;
			}
		}else{
			if(background != null)
				background.SetActive(false);
		}
	}
	#endregion Public Method
	private void OnDestroy()
	{
		if(background != null)
		{
			UnityEngine.Object.Destroy (background);
		}
	}
}
