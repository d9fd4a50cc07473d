/*
 * Declares the screen-side operations that novel commands call: opening and closing the text
 * window, showing choices, setting name and body text, placing, animating and tinting sprites,
 * reaction and crystal effects, music, voices and scene fades. Subclasses supply the actual
 * display, and this base holds only the current input-wait mode. The window and choice members
 * return IEnumerator, so a caller can run them as coroutines and wait for them to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace NovelSystem
{
	/// <summary>
	/// ノベルの表示を受け持つ (命令から呼ばれる画面側の操作)
	/// </summary>
	public abstract class NovelExecuterBase : MonoBehaviour
	{
		/// <summary>
		/// 入力待ちの状態
		/// </summary>
		public enum Mode
		{
			FREE,
			CLICK_WAIT,
			PAGE_WAIT,
		}

		/// <summary>
		/// Starts at FREE. SetMode is the only member here that writes it, and subclasses read it
		/// through this protected field.
		/// </summary>
		protected Mode _mode = Mode.FREE;

		public void SetMode(Mode mode)
		{
			_mode = mode;
		}

		public abstract bool IsReactionFrame();
		public abstract IEnumerator OpenWindow();
		public abstract IEnumerator CloseWindow();
		/// <summary>
		/// The choice is reported as an int through clickIndexAction, not as the label text.
		/// </summary>
		public abstract IEnumerator SelectCommand(List<string> labelList, System.Action<int> clickIndexAction);
		public abstract void UpdateMainText(string text);
		public abstract void ClearMainText();
		public abstract void UpdateNameText(string text);
		public abstract void AddReturnCode();
		public abstract void ChangeMainTextColor(Color color);
		public abstract void ChangeMainTextSize(int size);
		public abstract void CreateSprite(int spriteIndex, int depth, Texture2D texture, Vector2 pos, Vector2 scale);
		/// <summary>
		/// One overload takes a loaded AnimationClip. The other takes a name, a time and options,
		/// which fits ResourceContainer's split between loaded animations and common ones that it
		/// never loads.
		/// </summary>
		public abstract void AnimationSprite(int spriteIndex, AnimationClip animationClip);
		public abstract void AnimationSprite(int spriteIndex, string animationName, float time, List<string> options);
		public abstract void ReactionAnimationSprite(bool isRight, string animationName);
		public abstract void CrystalAnimation(string crystalString, Vector3 crystalPosition);
		public abstract void ActiveReactionR(bool flag);
		public abstract void ActiveReactionL(bool flag);
		public abstract void ActiveReactionC(bool flag);
		public abstract void AnimationColor(int spriteIndex, Color toColor, int tweenMS);
		public abstract void PlayBgm(string bgmName);
		public abstract void PlayVoice(int himeId, string voiceName);
		public abstract void ClearAll();
		public abstract void SceneOut(float time, Vector3 position, bool enabled, Color color);
		public abstract string GetCurrentMainText();
		public abstract string GetCurrentNameText();
		public abstract UISprite GetNextSprite();
	}
}
