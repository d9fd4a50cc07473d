/*
 * Changes the main text color: the whole value is a color code for Utility.ParseColorCode, applied
 * by the executer in one frame.
 */
using System.Collections;
using UnityEngine;
namespace NovelSystem
{
	public class TextColor : CommandBase
	{
		private Color _textColor;
	
		public override void Parse (string val)
		{
			_textColor = Utility.ParseColorCode(val);
		}

		public override IEnumerator Execute (MainSystem system)
		{
			var exec = system.GetNovelExecuter();
			
			exec.ChangeMainTextColor(_textColor);
			
			yield break;
		}
	}
}
