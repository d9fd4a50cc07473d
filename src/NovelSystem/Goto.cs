/*
 * Jumps to a label: the whole command text is the label name, and the main text is cleared before
 * the container moves, so the target starts with an empty text area.
 */
using System.Collections;

namespace NovelSystem
{
    public class Goto : CommandBase
    {
        private string _label;

        public override void Parse(string val)
        {
            _label = val;
        }

        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            var novel = system.GetNovelContainer();
            exec.ClearMainText();
            novel.GotoLabel(_label);
            yield break;
        }
    }
}
