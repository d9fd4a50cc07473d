/*
 * Pauses the script for a number of milliseconds; 1500 waits 1.5 seconds, and float division keeps
 * the fraction.
 */
using System.Collections;
using UnityEngine;

namespace NovelSystem
{
    public class Wait : CommandBase
    {
        private int _msec;

        public override void Parse(string val)
        {
            _msec = int.Parse(val);
        }

        public override IEnumerator Execute(MainSystem system)
        {
            yield return new WaitForSeconds(_msec / 1000f);
        }
    }
}
