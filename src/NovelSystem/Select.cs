/*
 * Shows a choice menu and jumps to the label of the chosen item. Parse pairs comma-separated
 * values as label and display text. Execute shows the texts through the executer's selection
 * coroutine and waits for it. It then jumps to the label paired with the clicked index, clears the
 * main text and waits one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NovelSystem
{
    public class Select : CommandBase
    {
        private List<KeyValuePair<string, string>> _selectList;

        public override void Parse(string val)
        {
            // Split directly rather than with SplitCommand, so parenthesized options are neither
            // stripped nor stored; "a,Yes,b,No" gives the pairs (a, Yes) and (b, No).
            string[] vals = val.Split(',');
            // An odd count logs and returns before the list is created, so the list stays unset.
            if (vals.Length % 2 == 1)
            {
                Debug.LogError("Invalid value length!");
                return;
            }

            _selectList = new List<KeyValuePair<string, string>>();

            for (int i = 0; i < vals.Length / 2; ++i)
            {
                _selectList.Add(new KeyValuePair<string, string>(vals[i * 2], vals[i * 2 + 1]));
            }
        }

        public override IEnumerator Execute(MainSystem system)
        {
            //#########################################################
            //################### 選択肢 ここから ####################
            //#########################################################
            int index = -1;

            var exec = system.GetNovelExecuter();
            var labelList = new List<string>();

            foreach (KeyValuePair<string, string> pair in _selectList)
            {
                labelList.Add(pair.Value);
            }

            // Yielding the started coroutine holds this command until the selection finishes; the
            // callback stores the clicked index.
            yield return exec.StartCoroutine(exec.SelectCommand(labelList, clickIndex => {
                index = clickIndex;
            }));

            // The index stays -1 if the callback never runs, which lands here and ends without
            // jumping.
            if (index < 0 || index >= _selectList.Count)
            {
                Debug.LogError("Select index is out of length");
                yield break;
            }

            system.GetNovelContainer().GotoLabel(_selectList[index].Key);
            exec.ClearMainText();
            yield return 0;

            //#########################################################
            //################### 選択肢 ここまで ####################
            //#########################################################
            yield break;
        }
    }
}
