/*
 * Waits for a click within the current page. It puts the executer into click-wait mode, shows the
 * next sprite bobbing in an endless tween, and holds until a click frame or until text speed is
 * zero. Afterwards it hides any reactions, returns to free mode, stops the tween and hides the
 * sprite.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

namespace NovelSystem
{
    public class Click : CommandBase
    {
        public override IEnumerator Execute(MainSystem system)
        {
            var exec = system.GetNovelExecuter();
            exec.SetMode(NovelExecuterBase.Mode.CLICK_WAIT);

            var _nextSprite = exec.GetNextSprite();

            _nextSprite.enabled = true;
            _nextSprite.transform.localPosition = new Vector3(246, 25, -310);
            // Relative move of 5 units down and back every 0.3 seconds, repeating in yoyo fashion
            // until Kill.
            var nextTween = HOTween.To(
                _nextSprite.transform,
                0.3f,
                new TweenParms()
                    .Prop("localPosition", new Vector3(0, -5, 0), true)
                    .Ease(EaseType.EaseInOutCirc)
                    .Loops(-1, LoopType.Yoyo));

            // Captured before waiting, so speed is reset only if it was nonzero at the start; at
            // zero speed the loop below never waits.
            var resetSpeed = false;
            if (system.TextSpeed != 0)
            {
                resetSpeed = true;
            }
            while (!system.IsClickFrame && system.TextSpeed != 0)
            {
                yield return 0;
            }

            if (exec.IsReactionFrame())
            {
                exec.ActiveReactionR(false);
                exec.ActiveReactionL(false);
            }

            exec.SetMode(NovelExecuterBase.Mode.FREE);

            nextTween.Kill();

            _nextSprite.enabled = false;

            if (resetSpeed)
            {
                system.ResetTextSpeed();
            }
        }
    }
}
