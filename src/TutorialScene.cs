/*
 * Plays one tutorial conversation chosen by the saved tutorial state, then advances that state and
 * moves to another scene. Start reads the state and runs Talk as a nested coroutine until the
 * conversation's end callback fires. Script events from the talk go to OnOpEvent or
 * OnHimeGetEvent, which tween the event picture or the crystal and its effect. The opening branch
 * ends in QuestStart, which switches to the game scene only after the server accepts the quest.
 * The other branches go through ChangeScene, which fades the BGM before switching.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Holoville.HOTween;

/// <summary>
/// チュートリアルシーン
/// TutorialManagerの状態から OP(→ステージ1開始)、姫獲得(→ステージセレクト)、ED(→チュートリアル終了) を進める
/// (会話と演出は TutorialTestScene と同じ)
/// </summary>
public class TutorialScene : MonoBehaviour
{
	/// <summary>
	/// Crystal picture that OnHimeGetEvent drops in and later fades out; its position also places
	/// the gacha effect.
	/// </summary>
	[SerializeField] private UISprite _crystalSprite;
	[SerializeField] private GameObject _gachaEffectPrefab;
	[SerializeField] private UISprite _eventSprite;

	private IEnumerator Start()
	{
		// Kept hidden until the first opening event turns it on.
		_eventSprite.enabled = false;
		SoundManager.LoadBGMFile("home");
		SoundManager.SetBGMFile("home");
		SoundManager.PlayBGM(true);

		switch (TutorialManager.GetTutorialState())
		{
		case GameDefine.TutorialState.TUTORIAL_OP:
			// ここで必要なアセットをリクエストしておく
			AssetDownloadManager.Instance.RequestDownloadList(AssetDataBaseManager.GetFirstAssetDownloadNameList());
			yield return StartCoroutine(Talk("tutorial_op", OnOpEvent));
			// Fades the last event picture over 0.2 s while the quest request goes out; nothing
			// waits for this fade.
			HOTween.To(_eventSprite, 0.2f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.Linear));
			QuestStart();
			break;
		case GameDefine.TutorialState.TUTORIAL_HIME_GET_1:
			yield return StartCoroutine(Talk("tutorial_hime_get_1", OnHimeGetEvent));
			// ステージ1の結果はここで終わり
			DataManager.RemoveContinueData();
			TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1);
			ChangeScene(GameManager.Scenes.MainMenu);
			break;
		case GameDefine.TutorialState.TUTORIAL_ED:
			yield return StartCoroutine(Talk("tutorial_ed", null));
			TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_COMP);
			// チュートリアル後は残りのアセットと画像をダウンロードする
			bool download = AssetDataBaseManager.UpdateNeedAssetNameList() || ImageResourceManager.Instance.NeedImageDownload();
			// Goes to the download scene when either assets or images still need fetching,
			// otherwise straight to the main menu.
			ChangeScene(download ? GameManager.Scenes.Download : GameManager.Scenes.MainMenu);
			break;
		default:
			// ステージセレクト・ガチャはホームで進める
			ChangeScene(GameManager.Scenes.MainMenu);
			break;
		}
	}

	/// <summary>
	/// 会話を表示して閉じるまで待つ
	/// </summary>
	private IEnumerator Talk(string key, System.Action<CommonTextSpeak, string> onEvent)
	{
		// Cleared by the talk's end callback; the loop below yields one frame at a time until
		// then.
		bool speaking = true;
		CommonTextSpeak talk = CommonTextSpeak.OpenTalk(gameObject, Localize.Get(key), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE);
		talk.endAction = () => speaking = false;
		if (onEvent != null)
		{
			// Wraps the handler so it also gets this talk, whose time scale, collider and Next the
			// handlers use.
			talk.eventAction = (str) => onEvent(talk, str);
		}
		while (speaking)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// OPの会話のイベント(イベント画像の切り替え)
	/// </summary>
	private void OnOpEvent(CommonTextSpeak talk, string str)
	{
		// A fade still running from the previous event is killed so the new one starts cleanly
		// from clear.
		if (HOTween.IsTweening(_eventSprite))
		{
			HOTween.Kill(_eventSprite);
		}
		_eventSprite.enabled = true;
		_eventSprite.color = Color.clear;
		_eventSprite.spriteName = str;
		// Fade length follows the talk speed: at time scale 2 the 0.2 s fade takes 0.1 s.
		HOTween.To(_eventSprite, 0.2f / talk.GetCurrentTweenTimeScale(), new TweenParms().Prop("color", Color.white).Ease(EaseType.Linear));
	}

	/// <summary>
	/// 姫獲得の会話のイベント(クリスタルの落下と獲得演出)
	/// </summary>
	private void OnHimeGetEvent(CommonTextSpeak talk, string str)
	{
		// Event strings other than fall and effect are ignored.
		if (str.Equals("fall"))
		{
			talk.collider.enabled = false;
			_crystalSprite.color = Color.white;
			// Starts 700 units above its resting point at the same x, and drops to y 0 with an
			// overshooting ease; taps stay blocked until the tween completes.
			_crystalSprite.transform.localPosition = new Vector3(-160, 700, 0);
			HOTween.To(_crystalSprite.transform, 0.5f / talk.GetCurrentTweenTimeScale(), new TweenParms()
				.Prop("localPosition", new Vector3(-160, 0, 0))
				.Ease(EaseType.EaseOutBack)
				.OnComplete(() => talk.collider.enabled = true));
		}
		else if (str.Equals("effect"))
		{
			GameObject effect = (GameObject)Instantiate(_gachaEffectPrefab);
			effect.transform.parent = transform;
			Vector3 pos = _crystalSprite.transform.localPosition;
			pos.z = -5;
			effect.transform.localPosition = pos;
			talk.collider.enabled = false;
			// After the fade and the pause, the sequence advances the talk itself and re-enables
			// taps, so taps stay off for the whole effect.
			Sequence seq = new Sequence(new SequenceParms().OnComplete(() =>
			{
				talk.Next();
				talk.collider.enabled = true;
			}));
			seq.Append(HOTween.To(_crystalSprite, 0.2f / talk.GetCurrentTweenTimeScale(), new TweenParms().Prop("color", Color.clear)));
			// This pause is not divided by the time scale, so it lasts 1.2 s at any talk speed.
			seq.AppendInterval(1.2f);
			seq.Play();
		}
	}

	/// <summary>
	/// チュートリアルエリアの最初のステージを始める
	/// </summary>
	private void QuestStart()
	{
		// Takes the tutorial area with the lowest order and its first stage; First throws if no
		// area passes IsTutorialArea.
		QuestAreaInfo area = DataManager.GetQuestInformations().Where(a => GameDefine.IsTutorialArea(a.id)).OrderBy(a => a.order).First();
		// On success the state becomes stage 1 before the game scene loads; on any failure the
		// player goes back to the title.
		UchihimeGameService.Instance.QuestStart(area.id, area.stage[0].id, () =>
		{
			TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_1);
			SoundManager.StopBGMFadeOut(1f);
			GameManager.ChangeScene(GameManager.Scenes.Game, () => SoundManager.UnLoadAllBGMFile(), true, true, GameBattleObjectContainer.Load, GameScene.InitProgress);
		}, (errorInfo) => ChangeScene(GameManager.Scenes.Title));
	}

	private void ChangeScene(GameManager.Scenes scene)
	{
		SoundManager.StopBGMFadeOut(0.2f);
		GameManager.ChangeScene(scene, () => SoundManager.UnLoadAllBGMFile(), true, false);
	}
}
