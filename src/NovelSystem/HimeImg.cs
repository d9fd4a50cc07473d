/*
 * Shows a character image as a sprite at fixed depth 100. Parse reads six fields, resolving
 * "leader" to the leader's ID at parse time, and builds the asset name from the novel character
 * prefix and the ID. Execute loads that bundle if it exists; otherwise it may switch to a
 * full-image asset name and loads that instead. Both paths poll each frame until the load callback
 * fires and take the bundle's main asset as the texture.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

namespace NovelSystem
{
	public class HimeImg : CommandBase
	{
		private int		_drawIndex;
		private int		_himeId;
		private Vector2	_pos;
		private Vector2	_scale;
        private string _assetName;
        private bool _isLoad;

        public override string GetAssetName()
        {
            return _assetName;
        }

		public override void Parse (string val)
		{
			// Field order is draw index, character ID or "leader", position x, y, scale x, y.
			var vals = SplitCommand (val, 6);
			_drawIndex = int.Parse(vals[0]);
            _himeId = vals[1].Equals("leader") ? MainSystem.GetLeaderID() : int.Parse(vals[1]);
			_pos = new Vector2(float.Parse(vals[2], CultureInfo.InvariantCulture), float.Parse(vals[3], CultureInfo.InvariantCulture));
			_scale = new Vector2(float.Parse(vals[4], CultureInfo.InvariantCulture), float.Parse(vals[5], CultureInfo.InvariantCulture));
            _assetName = ResourceManager.FILE_NOVEL_PRINCESS + _himeId;
		}

        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            Texture2D tex = null;

            _isLoad = true;
            if (AssetDataBaseManager.Instance.IsAssetExist(_assetName))
            {
                ResourceManager.LoadAssetBundle(_assetName, system, (bool success) => { _isLoad = false; });
                while (_isLoad) yield return 0;

                var bundle = ResourceManager.GetAssetBundle(_assetName);
                if (bundle != null)
                {
                    MainSystem.AssetIdList.Add(_assetName);
                    tex = bundle.mainAsset as Texture2D;
                    tex.wrapMode = TextureWrapMode.Clamp;
                }
                else
                {
                    MainSystem.ErrorAction();
                }
            }
            else
            {
                // For an ID above 40000 the name becomes the full-image prefix plus the ID, so
                // 40001 gives FILE_PRINCESS_FULL + "40001"; other IDs keep the name already built.
                var work = new HimeWork(_himeId);
                if (work != null && work.HimeId > 40000)
                {
                    // Overwrites the field, so GetAssetName returns this name after Execute.
                    _assetName = ResourceManager.FILE_PRINCESS_FULL + work.HimeId;
                }

                _isLoad = true;
                ResourceManager.LoadAssetBundle(_assetName, system, (bool success) => { _isLoad = false; });
                while (_isLoad) yield return 0;

                var bundle = ResourceManager.GetAssetBundle(_assetName);
                if (bundle != null)
                {
                    MainSystem.AssetIdList.Add(_assetName);
                    tex = bundle.mainAsset as Texture2D;
                    tex.wrapMode = TextureWrapMode.Clamp;
                }
                else
                {
                    MainSystem.ErrorAction();
                }
            }
            // Called on every path, with a null texture when the bundle could not be retrieved.
            exec.CreateSprite(_drawIndex, 100, tex, _pos, _scale);
        }
	}
}
