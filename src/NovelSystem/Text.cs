/*
 * Types text into the main text area one character at a time, waiting the text speed in
 * milliseconds after each one; at speed 50 each character takes 0.05 seconds. At speed zero the
 * remaining characters are appended at once.
 */
using System.Collections;
using UnityEngine;

namespace NovelSystem
{
	public class Text : CommandBase
	{
		private string _targetText;
		public string tmpText;

		public override void Parse (string val)
		{
			_targetText = val;
		}
		
		public override IEnumerator Execute (MainSystem system)
		{
			Debug.Log("label : " + _targetText);
			var exec = system.GetNovelExecuter();
			
			// A skip request with nothing on screen is cancelled here, so it does not end this
			// text before it starts.
			if (system.IsSkip && string.IsNullOrEmpty(exec.GetCurrentMainText()))
			{
				system.IsSkip = false;
				Debug.Log("##### IsSkip false");
			}
			
			for (int i = 0; i < _targetText.Length; i++)
			{
				if (system.TextSpeed == 0)
				{
				    var s = exec.GetCurrentMainText();
					for (int j = i; j < _targetText.Length; j++)
					{
					    s = s + _targetText[j];
					}
					exec.UpdateMainText(s);
					break;
				}
				else
				{
					var s = exec.GetCurrentMainText() + _targetText[i];
					
					// A skip met mid-typing clears the flag and empties the main text, ending this
					// command.
					if (system.IsSkip)
					{
						system.IsSkip = false;
						exec.UpdateMainText(string.Empty);
						break;
					}
					exec.UpdateMainText(s);
				}
				
				yield return new WaitForSeconds(system.TextSpeed / 1000f);
			}

			yield break;
		}

		public string GetLabelText()
		{
			return _targetText;
		}
	}
}
