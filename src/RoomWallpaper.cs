/*
 * Shows a room wallpaper and shifts it against a drag position. The first ShowWallpaper loads the
 * default texture and builds the wallpaper object, which later calls reuse. Each show resets the
 * position and fades the panel alpha from 0 to 1 over 0.3 seconds. Start must run before any show
 * or hide, since it fetches the panel.
 */
using UnityEngine;

public class RoomWallpaper : MonoBehaviour
{

	private static string DEFAULT_WALLPAPER_PATH = "Shared/image/home_wallpaper";
	private static int _imageSize = 1024;
	private static float _spaceY = 50.0f;
	private float _spaceX;

	private UIPanel _panel;
	private GameObject wallpaperObj;

	// Use this for initialization
	private void Start ()
	{
		_panel = GetComponent<UIPanel>();
		_panel.alpha = 0f;
		// Integer arithmetic: (1024 - 640) / 2 gives 192.
		_spaceX = (_imageSize - 640) / 2;
	}

	/// <summary>
	/// x is pos.x / 1.5 clamped to ±192 and y is pos.y / 10 clamped to ±50, both negated; pos (600,
	/// 200) gives (-192, -20).
	/// </summary>
	public void SetHimeDragContrastyPos(Vector3 pos)
	{
		if (wallpaperObj != null)
		{
			float x = pos.x / 1.5f;
			if (_spaceX <= Mathf.Abs(x))
			{
				if (x > 0)
				{
					x = _spaceX;
				}
				else
				{
					x = _spaceX * -1;
				}
			}
			x = x * -1;
			
			float y = pos.y / 10f;
			if (_spaceY <= Mathf.Abs(y))
			{
				if (y > 0)
				{
					y = _spaceY;
				}
				else
				{
					y = _spaceY * -1;
				}
			}
			y = y * -1;

			Vector3 v = wallpaperObj.transform.localPosition;
			v.x = x;
			v.y = y;
			wallpaperObj.transform.localPosition = v;
		}
	}

	public void ShowWallpaper(string _assetName = null)
	{
		if (wallpaperObj != null)
		{
			_ShowWallpaper();
		}
		else
		{
			_CreateDefaultWallpaper();
		}
	}

	private void _ShowWallpaper()
	{
		wallpaperObj.transform.localPosition = Vector3.zero;
		
		_panel.alpha = 0f;
		Holoville.HOTween.HOTween.To(_panel, 0.3f, "alpha", 1);
	}
	
	private void _CreateDefaultWallpaper()
	{
		Texture2D tex = Resources.Load(DEFAULT_WALLPAPER_PATH) as Texture2D;

		CreateSprite(
			1,
			1,
			tex,
			new Vector2(0, 0),
			new Vector2(_imageSize, _imageSize));

		_ShowWallpaper();
	}
	
	public void HideWallpaper()
	{
		_panel.alpha = 0;
	}

	/// <summary>
	/// The parent is named by spriteIndex padded to five digits, and the child texture is scaled to
	/// the given size at z equal to -depth.
	/// </summary>
	private void CreateSprite(int spriteIndex, int depth, Texture2D texture, Vector2 pos, Vector2 scale)
	{
		GameObject parent = new GameObject(string.Format("{0:D5}", spriteIndex));
		parent.layer = this.gameObject.layer;
		parent.transform.parent = this.transform;
		parent.transform.localPosition = new Vector3(pos.x, pos.y, 0);
		parent.transform.localScale = Vector3.one;

		GameObject go = new GameObject("Texture");
		go.layer = this.gameObject.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(0, 0, depth * -1);
		go.transform.localScale = new Vector3(scale.x, scale.y, 1);

		UITexture sp = go.AddComponent<UITexture>();
		Material mt = new Material(Shader.Find("Unlit/Transparent Colored"));
		mt.mainTexture = texture;
		sp.material = mt;

		wallpaperObj = parent;
	}
}
