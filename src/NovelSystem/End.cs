/*
 * Ends the novel: flags the end command, clears everything on the executer, waits half a second,
 * then moves to the next scene.
 */
using System.Collections;
using UnityEngine;

namespace NovelSystem
{
    public class End : CommandBase
    {
        public override IEnumerator Execute(MainSystem system)
        {
			system.SetEndCommandTrue();
			NovelExecuterBase exec = system.GetNovelExecuter();
            exec.ClearAll();
            yield return new WaitForSeconds(0.5f);
            system.NextScene();
        }
    }
}
