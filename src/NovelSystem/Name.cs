/*
 * Sets the speaker name shown by the executer. "leader" is resolved when the command runs, so it
 * uses the leader at that moment and shows that character's name word; any other text is shown as
 * written.
 */
using System.Collections;
using UnityEngine;

namespace NovelSystem
{
    public class Name : CommandBase
    {
        private string _name;

        public override void Parse(string val)
        {
            _name = val;
        }

        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();

            if (_name.Equals("leader"))
            {
                var w = new HimeWork(MainSystem.GetLeaderID());
                exec.UpdateNameText(w.GetHimeWord(GameDefine.HimeWordType.NAME));
            }
            else
            {
                exec.UpdateNameText(_name);
            }
			
			yield break;
        }
    }
}
