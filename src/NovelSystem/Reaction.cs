using System.Collections;

namespace NovelSystem
{
	/// <summary>
	/// Turns on a reaction and plays an animation on it: 0 selects right, 1 left and any other
	/// number the centre. The animation call gets true only for 0, so left and centre both pass
	/// false.
	/// </summary>
	public class Reaction : CommandBase
	{
		private int _isRight;
		private string _animationName;

		public override void Parse (string val)
		{
			var vals = SplitCommand(val, 2);
			_isRight = int.Parse(vals[0]);
			_animationName = vals[1];
		}

		public override IEnumerator Execute (MainSystem system)
		{
			var exec = system.GetNovelExecuter();

			if (_isRight == 0)
			{
				exec.ActiveReactionR(true);
			}
			else if (_isRight == 1)
			{
				exec.ActiveReactionL(true);
			}
            else
            {
                exec.ActiveReactionC(true);
            }

			exec.ReactionAnimationSprite(_isRight == 0, _animationName);

            yield break;
		}
	}
}
