/*
 * Calls AddReturnCode on the executer and finishes at once; the command takes no parameters.
 */
using System.Collections;

namespace NovelSystem
{
    public class Br : CommandBase
    {
        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            exec.AddReturnCode();
            yield break;
        }
    }
}
