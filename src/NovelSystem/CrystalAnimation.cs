/*
 * Starts a crystal animation: Parse reads a crystal type and a position word, and Execute passes
 * both to the executer and ends in the same frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NovelSystem
{
    public class CrystalAnimation : CommandBase
    {
        private string             _crystalType;
        private Vector3            _crystalPosition;

        public override void Parse(string val)
        {
            string[] vals = this.SplitCommand(val, 2);
            _crystalType = vals[0];
            _crystalPosition = CrystalPosition(vals[1]);

            // A type outside C1 to C4 is only logged; it is still stored and still sent to the
            // executer.
            List<string> validCrystals = new List<string>(){"C1","C2","C3","C4"};
            if (!validCrystals.Contains(_crystalType))
            {
                Debug.LogError("invalid crystal type");
            }
        }

        public override IEnumerator Execute(MainSystem system)
        {
            NovelExecuterBase exec = system.GetNovelExecuter();
            exec.CrystalAnimation(_crystalType, _crystalPosition);
            yield break;
        }

        /// <summary>
        /// Y is always 100; "left" gives x -160, "right" gives x 160, and any other word, such as
        /// "center", leaves x at 0. The method also writes the field directly besides returning it.
        /// </summary>
        private Vector3 CrystalPosition(string positionString)
        {
            _crystalPosition = new Vector3(0, 100, 0);

            switch (positionString)
            {
                case "left":
                    _crystalPosition.x = -160f;
                    break;

                case "right":
                    _crystalPosition.x = 160f;
                    break;
            }
            return _crystalPosition;
        }
    }
}
