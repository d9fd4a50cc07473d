/*
 * Plays a character voice through the executer without preloading or waiting. The ID field accepts
 * "leader", which is resolved to the leader's ID when the command is parsed.
 */
using System.Collections;

namespace NovelSystem
{
    public class Voice : CommandBase
    {
        private int _himeId;
        private string _voiceName;

        public override void Parse(string val)
        {
            var vals = SplitCommand(val, 2);
            _himeId = vals[0].Equals("leader") ? MainSystem.GetLeaderID() : int.Parse(vals[0]);
            _voiceName = vals[1];
        }

        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();

            exec.PlayVoice(_himeId, _voiceName);
            yield break;
        }
    }
}
