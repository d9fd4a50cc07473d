/*
 * Marks a jump target: the whole command text is the label, read back through GetLabelText, and
 * each run only advances the container's _nextLabelIndex by one.
 */
using System.Collections;

namespace NovelSystem
{
    public class Label : CommandBase
    {
        private string _label;

        public override void Parse(string val)
        {
            _label = val;
        }

        public override IEnumerator Execute(MainSystem system)
        {
            system.GetNovelContainer()._nextLabelIndex++;

            yield break;
        }

        public string GetLabelText()
        {
            return _label;
        }
    }
}
