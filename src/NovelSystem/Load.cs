/*
 * Shows or hides the loading screen: "start" shows it, and any other value, not only "end", hides
 * it. Options in parentheses are stripped, and the rest must be a single field.
 */
using System.Collections;

namespace NovelSystem
{
    public class Load : CommandBase
    {
        private bool _isEnd;

        public override void Parse(string val)
        {
            string[] vals = SplitCommand(val, 1);
            if (vals[0].Equals("start"))
            {
                _isEnd = false;
            }
            else
            {
                _isEnd = true;
            }
        }

        public override IEnumerator Execute(MainSystem system)
        {
            if (_isEnd)
            {
                ScreenManager.HideLoading();
            }
            else
            {
                ScreenManager.ShowLoading();
            }
            yield break;
        }
    }
}
