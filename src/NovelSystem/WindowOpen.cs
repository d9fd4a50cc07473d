/*
 * Opens the text window, holding the script until the executer's open coroutine finishes.
 */
using System.Collections;

namespace NovelSystem
{
    public class WindowOpen : CommandBase
    {
        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            yield return exec.StartCoroutine(exec.OpenWindow());
        }
    }
}
