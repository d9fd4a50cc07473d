/// <summary>
/// HomeBackTexture 背景をテクスチャ見る。画面フル
/// </summary>
using UnityEngine;

public class HomeBackTexture : DisplayBase
{

	#region Member Variables
	private UITexture uiTex;
	#endregion Member Variables

	#region Public Method
	public override void OnStart()
	{
		// OnStart has to run before OnEnableStart or SetTexture, because both read uiTex.
		uiTex = GetComponentInChildren<UITexture>();
	}

	public override void OnUpdate()
	{
	}

	public override void OnEnableStart()
	{
		// The texture view only shows itself when a texture has been assigned through SetTexture;
		// otherwise enabling leaves it inactive.
		if (uiTex.mainTexture != null)
		{
			SetActive(true);
		}else{
			SetActive(false);
		}
	}

	public override void OnDisableComplete()
	{
		SetActive(false);
	}

	public void SetTexture(Texture2D tex)
	{
		uiTex.mainTexture = tex;
	}

	#endregion Public Method
}
