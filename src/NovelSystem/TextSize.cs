/*
 * Changes the main text size to the integer given as the whole value; int.Parse throws on anything
 * that is not a whole number.
 */
using System.Collections;

namespace NovelSystem
{
    public class TextSize : CommandBase
    {
        private int _textSize;

        public override void Parse(string val)
        {
            _textSize = int.Parse(val);
        }

        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            exec.ChangeMainTextSize(_textSize);
            yield break;
        }
    }
}
