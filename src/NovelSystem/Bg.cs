/*
 * Loads a background texture from an asset bundle and hands it to the novel executer as a sprite.
 * Parse turns a seven-field command into a draw index, file name, depth, position and scale, and
 * builds the asset name from the background prefix. Execute checks that the asset exists, starts
 * the bundle load, polls each frame until the load callback fires, and takes the bundle's main
 * asset as the texture.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace NovelSystem
{
    public class Bg : CommandBase
    {
        private int _drawIndex;
        private string _fileName;
        private int _depth;
        private Vector2 _pos;
        private Vector2 _scale;
        private string _assetName;
        private bool _isLoad;

        public override string GetAssetName()
        {
            return this._assetName;
        }

        public override void Parse(string val)
        {
            // Field order is draw index, file name, depth, position x, y, scale x, y, for example
            // "0,room,10,0,0,1,1"; a parenthesized option group is stripped first.
            string[] strArray = this.SplitCommand(val, 7);
            this._drawIndex = int.Parse(strArray[0]);
            this._fileName = strArray[1];
            this._depth = int.Parse(strArray[2]);
            // Invariant culture keeps "1.5" reading as one and a half on devices whose locale uses
            // a decimal comma.
            this._pos = new Vector2(float.Parse(strArray[3], CultureInfo.InvariantCulture), float.Parse(strArray[4], CultureInfo.InvariantCulture));
            this._scale = new Vector2(float.Parse(strArray[5], CultureInfo.InvariantCulture), float.Parse(strArray[6], CultureInfo.InvariantCulture));
            this._assetName = ResourceManager.FILE_NOVEL_BG + this._fileName;
        }

        public override IEnumerator Execute(MainSystem system)
        {
            NovelExecuterBase novelExecuter = system.GetNovelExecuter();
            Texture2D tex = null;
            // Cleared only by the load callback, whatever its success flag, and the loop below
            // waits on it.
            this._isLoad = true;
            if (AssetDataBaseManager.Instance.IsAssetExist(this._assetName))
            {
                ResourceManager.LoadAssetBundle(this._assetName, system, (bool success) => { this._isLoad = false; });
                while (this._isLoad)
                    yield return 0;
                AssetBundle assetBundle = ResourceManager.GetAssetBundle(this._assetName);
                if (assetBundle != null)
                {
                    // Recorded in the shared list only once the bundle has been retrieved.
                    MainSystem.AssetIdList.Add(this._assetName);
                    tex = assetBundle.mainAsset as Texture2D;
                    tex.wrapMode = TextureWrapMode.Clamp;
                }
                else
                    MainSystem.ErrorAction();
            }
            else
            {
                Debug.LogError("##### " + this._assetName + " Doesn't Exist!");
                MainSystem.ErrorAction();
            }
            // Reached on every path, so a missing asset or bundle still creates the sprite, with a
            // null texture, after the error action.
            novelExecuter.CreateSprite(this._drawIndex, this._depth, tex, this._pos, this._scale);
        }
    }
}
