/*
 * Preloads one character voice for the novel without playing it. Parse resolves "leader" to the
 * leader's ID and gets the asset name from the voice manager. Execute requests the load with a
 * one-item list and polls each frame until the callback fires. It then records the asset in the
 * voice list if it exists, or logs and triggers the error action if not.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NovelSystem
{
    public class HimeVoice : CommandBase
    {
        private int _himeId;
        private string _voiceName;
        private string _assetName;
        private bool _isLoad;

        public override string GetAssetName()
        {
            return _assetName;
        }

        public override void Parse(string val)
        {
            var vals = SplitCommand(val, 2);
            _himeId = vals[0].Equals("leader") ? MainSystem.GetLeaderID() : int.Parse(vals[0]);
            _voiceName = vals[1];
            _assetName = PrincessVoiceManager.GetNovelAssetName(_himeId, _voiceName);
        }

        public override IEnumerator Execute(MainSystem system)
        {
            var _voiceNames = new List<string>();
            _voiceNames.Add(_voiceName);
            _isLoad = true;
            PrincessVoiceManager.LoadNovelVoice(_himeId, _voiceNames, () => _isLoad = false);
            while (_isLoad) yield return 0;

            // Checked after loading, so a load that completes without producing the asset still
            // ends in the error action.
            if (AssetDataBaseManager.Instance.IsAssetExist(_assetName))
            {
                MainSystem.VoiceAssetIdList.Add(_assetName);
            }
            else
            {
                Debug.LogError("Novel HimeVoice Not Found!! " + _assetName);
                MainSystem.ErrorAction();
            }
        }
    }
}
