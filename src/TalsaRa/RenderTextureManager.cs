/*
 * Keeps a pool of render textures and preserves their pixels across application pauses. On pause,
 * each pooled render texture is read back into a CPU-side Texture2D and then released. On resume,
 * a coroutine per entry waits a few frames and blits the saved texture back. Update prunes entries
 * whose render texture has been destroyed, and saved textures are destroyed when the manager is
 * destroyed; entries are added only through the static CreateRenderTexture calls, which go through
 * the singleton instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TalsaRa
{		
	[System.Serializable]
    public class RenderTextureStatic
    {
		public RenderTexture	renderTexture;
		public Texture2D		saveTexture;
		public RenderTextureFormat	format;
		
		public bool CopyToTexture2D()
		{
			//コピー
			if(renderTexture != null)
			{
				// The readback texture is created once, sized from the render texture at that
				// moment, and reused on later copies.
				if(saveTexture == null)
				{
					// R8, R8G8B8 and AAA2R10G10B10 formats are not supported with this function for ReadPixels
					saveTexture = new Texture2D (renderTexture.width,renderTexture.height, TextureFormat.ARGB32, false);
				}
				// ReadPixels reads from the active render texture, so the target is made active
				// for the read and the previous one is restored afterwards.
				RenderTexture before = RenderTexture.active;
				RenderTexture.active = renderTexture;
				saveTexture.ReadPixels(new Rect (0,0,renderTexture.width, renderTexture.height),0,0,false);
				saveTexture.Apply();
				RenderTexture.active = before;
				return true;
			}
			return false;
		}
		
		//saveTextureは破棄しないこと
		public bool CopyToRenderTexture()
		{
			if(saveTexture == null || renderTexture == null)
			{
				return false;	
			}
			Graphics.Blit(saveTexture,renderTexture);
			return true;
		}
    }
	
	//これは管理クラス
	public class RenderTextureManager : MonoBehaviourSingleton<RenderTextureManager> {
		[SerializeField]
		private List<RenderTextureStatic> _renderTexturePool;
	
	    protected override void OnAwake()
	    {
	        DontDestroyOnLoad(gameObject);
			_renderTexturePool = new List<RenderTextureStatic>();
	    }
	
		private void Update()
		{		
			// At most one entry is removed per frame, because the loop stops right after a
			// RemoveAt; any other stale entries are removed on later frames.
			for(int i = 0;i < _renderTexturePool.Count;++i)
			{
				RenderTextureStatic data = _renderTexturePool[i];
				
				if(data == null)
				{
					_renderTexturePool.RemoveAt(i);
					break;
				}
				
				if(data.renderTexture == null)
				{
					if(data.saveTexture != null)
					{
						Destroy(data.saveTexture);
					}
					_renderTexturePool.RemoveAt(i);
					break;
				}
			}
		}
		
		void OnDestroy()
		{
			foreach(RenderTextureStatic data in _renderTexturePool)
			{
				if(data == null)
					continue;
				
				if(data.saveTexture != null)
				{
					Destroy(data.saveTexture);
					data.saveTexture = null;
				}
			}
		}
		
		private void OnApplicationPause (bool pause) {
			if(pause)
			{
				for(int i = 0;i < _renderTexturePool.Count;++i)
				{
					RenderTextureStatic data = _renderTexturePool[i];
					if(data.CopyToTexture2D())
					{
						//消して
						data.renderTexture.Release();
					}
					else if(data.saveTexture != null)
					{
						Destroy(data.saveTexture);
						data.saveTexture = null;
					}
				}			
			}
			else
			{
				for(int i = 0;i < _renderTexturePool.Count;++i)
				{
					RenderTextureStatic data = _renderTexturePool[i];
					if(data != null)
					{
						// Each entry waits its index plus one frames, so entry 0 restores after 1
						// frame and entry 2 after 3, which spreads the blits out.
						StartCoroutine(Draw(data,i + 1));
					}
				}
			}
		}
		
		//一旦消したRenderTextureはコピー用のTexture2Dを作っていない限りは DestroyのちにCreateが必要になるので注意してください
		private IEnumerator Draw(RenderTextureStatic data,int delayFrame)
		{					
			//一番簡単 貼るだけ
			for(int i = 0;i < delayFrame;++i)
			{
				yield return 0;
			}
			if(!data.CopyToRenderTexture())
			{
				Debug.Log("fail");
			}
		}
		
		private RenderTextureStatic _CreateRenderTexture(int width, int height,RenderTextureFormat format)
		{
			RenderTextureStatic data = new RenderTextureStatic();
			data.renderTexture = new RenderTexture(width,height,0,format);
			data.format = format;
			_renderTexturePool.Add(data);
			return data;
		}
		
        public static RenderTextureStatic CreateRenderTexture(int width, int height)
		{
            // Uses RGB565 where the device supports it, otherwise the default format.
            return CreateRenderTexture(width,height,SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.RGB565) ? RenderTextureFormat.RGB565 : RenderTextureFormat.Default);

		}
		
		public static RenderTextureStatic CreateRenderTexture(int width, int height,RenderTextureFormat format)
		{
			return Instance._CreateRenderTexture(width,height,format);
		}
	}
}
