/*
 * Plays an animation on one sprite by resource index. Common animations use the stored file name
 * and time and pass the parsed options. Any other index loads an animation clip from the
 * container, waits for it, and applies it without options.
 */
using System.Collections;

namespace NovelSystem
{
	public class SpriteAnimation : CommandBase
	{
		private int _drawIndex;
		private int _animIndex;

		public override void Parse (string val)
		{
			var vals = SplitCommand(val, 2);
			_drawIndex = int.Parse(vals[0]);
            _animIndex = int.Parse(vals[1]);
		}

		public override IEnumerator Execute (MainSystem system)
		{
			var exec = system.GetNovelExecuter();
			var resource = system.GetResourceContainer();

            if (resource.IsCommonAnimation(_animIndex))
            {
                ResourceContainer.AnimationData data = resource.GetAnimationData(_animIndex);
                exec.AnimationSprite(_drawIndex, data.fileName, data.time, this._options);
            }
            else
            {
                UnityEngine.AnimationClip ac = null;
                yield return system.StartCoroutine(resource.LoadResource<UnityEngine.AnimationClip>(_animIndex, obj=>ac = obj));
                exec.AnimationSprite(_drawIndex, ac);
            }
		}
	}
}
