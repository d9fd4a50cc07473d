/*
 * Holds image and animation definitions in declaration order, so an index in a command refers to
 * the nth definition of that kind. Loaded assets are cached by file name. DownloadResource
 * preloads every image and every non-common animation, one per frame. LoadResource then returns an
 * asset by index, using the cache when the asset is already loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NovelSystem
{
	/// <summary>
	/// ノベルで使う画像とアニメーションの定義。定義順の番号で引き、事前に読み込んでおく
	/// </summary>
	public class ResourceContainer
	{
		public class ImageData
		{
			public string fileName;
			public int width;
			public int height;
		}

		public class AnimationData
		{
			public string fileName;
			public float time;
			/// <summary>共通アニメーション (CommonAnimation) の定義か</summary>
			public bool isCommon;
		}

		private List<ImageData> _imageList = new List<ImageData>();
		private List<AnimationData> _animationList = new List<AnimationData>();
		/// <summary>
		/// Keyed by file name alone; the requested type is not part of the key.
		/// </summary>
		private Dictionary<string, UnityEngine.Object> _loaded = new Dictionary<string, UnityEngine.Object>();

		public void AddImage(string fileName, int width, int height)
		{
			_imageList.Add(new ImageData { fileName = fileName, width = width, height = height });
		}

		public void AddAnimation(string fileName, float time, bool isCommon)
		{
			_animationList.Add(new AnimationData { fileName = fileName, time = time, isCommon = isCommon });
		}

		public ImageData GetImageData(int index)
		{
			return _imageList[index];
		}

		public AnimationData GetAnimationData(int index)
		{
			return _animationList[index];
		}

		/// <summary>共通アニメーションは名前で再生するので読み込まない</summary>
		public bool IsCommonAnimation(int index)
		{
			return _animationList[index].isCommon;
		}

		/// <summary>
		/// 定義された画像とアニメーションを1フレームに1つずつ読み込む
		/// </summary>
		public IEnumerator DownloadResource()
		{
			foreach (ImageData image in _imageList)
			{
				Load(image.fileName, typeof(Texture2D));
				// Yielding after each load spreads the synchronous Resources.Load calls over
				// several frames.
				yield return null;
			}
			foreach (AnimationData anim in _animationList)
			{
				if (!anim.isCommon)
				{
					Load(anim.fileName, typeof(AnimationClip));
					yield return null;
				}
			}
		}

		/// <summary>
		/// 番号の画像(Texture2D)またはアニメーション(AnimationClip)を渡す
		/// </summary>
		public IEnumerator LoadResource<T>(int index, Action<T> onLoaded) where T : UnityEngine.Object
		{
			// An AnimationClip request reads the animation list; any other T reads the image list.
			// For example, LoadResource<Texture2D>(2, ...) uses the third #image line.
			string fileName = (typeof(T) == typeof(AnimationClip)) ? _animationList[index].fileName : _imageList[index].fileName;
			// The callback runs before the coroutine ends its first step. It gets null when the
			// asset is missing or is not a T.
			onLoaded(Load(fileName, typeof(T)) as T);
			yield break;
		}

		private UnityEngine.Object Load(string fileName, Type type)
		{
			UnityEngine.Object obj;
			// A cached null is retried with Resources.Load. Unity's == also treats a destroyed
			// object as null, so destroyed assets are reloaded too.
			if (!_loaded.TryGetValue(fileName, out obj) || obj == null)
			{
				obj = Resources.Load(fileName, type);
				_loaded[fileName] = obj;
			}
			return obj;
		}
	}
}
