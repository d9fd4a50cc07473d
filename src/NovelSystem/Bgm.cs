/*
 * Plays background music: the whole command text is the track name, and Execute ends in the same
 * frame without waiting for playback.
 */
using System.Collections;

namespace NovelSystem
{
    public class Bgm : CommandBase
    {
        private string _bgmName;

        public override void Parse(string val)
        {
            _bgmName = val;
        }

        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            exec.PlayBgm(_bgmName);
            yield break;
        }
    }
}
