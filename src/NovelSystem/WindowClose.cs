/*
 * Closes the text window, holding the script until the executer's close coroutine finishes.
 */
using System.Collections;
using UnityEngine;

namespace NovelSystem
{
    public class WindowClose : CommandBase
    {
        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            yield return exec.StartCoroutine(exec.CloseWindow());
        }
    }
}
