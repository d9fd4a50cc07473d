using System.Collections;
using UnityEngine;

namespace NovelSystem
{
    /// <summary>
    /// Tweens a sprite's color: Parse reads the sprite index, a color code converted by
    /// Utility.ParseColorCode and an integer tween time, and Execute hands all three to the
    /// executer in one frame.
    /// </summary>
    public class SpriteColor : CommandBase
    {
        private int _spriteIndex;
        private Color _color;
        private int _tweenTime;

        public override void Parse(string val)
        {
            string[] vals = SplitCommand(val, 3);
            _spriteIndex = int.Parse(vals[0]);
            _color = Utility.ParseColorCode(vals[1]);
            _tweenTime = int.Parse(vals[2]);
        }

        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();

            exec.AnimationColor(_spriteIndex, _color, _tweenTime);
            yield break;
        }
    }
}
