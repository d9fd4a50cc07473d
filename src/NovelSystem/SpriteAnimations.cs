/*
 * Applies one animation to several sprites at once, with an optional duration override. Parse
 * reads any number of draw indices followed by the animation index and the time. Execute uses the
 * stored file name for common animations, or loads a clip for the rest, and applies it to each
 * listed sprite.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace NovelSystem
{
	public class SpriteAnimations : CommandBase
	{
		private List<int> _drawIndex;
		private int _animIndex;
		private float _time;

		/// <summary>
		/// This has a different signature from the base version, so there is no option stripping
		/// and no count check, and _options keeps whatever it held.
		/// </summary>
		protected string[] SplitCommand(string val)
		{
			var vals = val.Split(',');
			return vals;
		}

		public override void Parse(string val)
		{
			var vals = SplitCommand(val);
		    int length = vals.Length;
		    // The last two fields are fixed; "1,2,3,5,-1" gives sprites 1, 2 and 3, animation 5
		    // and time -1.
		    _time = float.Parse(vals[length - 1], CultureInfo.InvariantCulture);
			_animIndex = int.Parse(vals[length - 2]);
		    _drawIndex = new List<int>();
		    for (int i = 0; i < length - 2; i++)
		    {
		        _drawIndex.Add(int.Parse(vals[i]));
		    }
		}

		public override IEnumerator Execute(MainSystem system)
		{
			var exec = system.GetNovelExecuter();
			var resource = system.GetResourceContainer();

			if (resource.IsCommonAnimation(_animIndex))
			{
			    ResourceContainer.AnimationData data = resource.GetAnimationData(_animIndex);

			    foreach (var drawIndex in _drawIndex)
			    {
			        // A negative time is replaced by the stored time on the first sprite and kept
			        // in the field for later runs.
			        if (_time < 0) { _time = data.time; }
			        exec.AnimationSprite(drawIndex, data.fileName, _time, this._options);
			    }
			}
			else
			{
			    // The time field is not used on this path.
			    UnityEngine.AnimationClip ac = null;
                yield return system.StartCoroutine(resource.LoadResource<UnityEngine.AnimationClip>(_animIndex, obj => ac = obj));

                foreach (var drawIndex in _drawIndex)
                {
                    exec.AnimationSprite(drawIndex, ac);
                }
			}
		}
	}
}
