using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = HomeSceneManager.DisplayState;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts from an empty engine with a fresh save folder; the server stand-in runs once for all tests.
	/// The game is driven as the Player drives it: scene table, frames and the Player's commands.
	/// </summary>
	public abstract class GameTestBase : IDisposable
	{
		protected static readonly GameServer.GameServer Server;
		readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "uchihime-test-" + Guid.NewGuid().ToString("N"));

		static GameTestBase()
		{
			Server = GameServer.GameServer.Start();
			Environment.SetEnvironmentVariable("UCHIHIME_SERVER", Server.Url);
			AndroidPlugins.JavaPlugins.RegisterAll();
			EngineHost.SceneLoader = Player.SceneTable.Load;
			EngineHost.PrefabFiller = Player.SceneTable.FillPrefab;
		}

		protected GameTestBase()
		{
			Environment.SetEnvironmentVariable("UCHIHIME_DATA", _dataFolder);
			EngineHost.Reset();
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			Server.Maintenance = false;
			AndroidPlugins.PluginPurchaseJava.Paid = false;
			try { Directory.Delete(_dataFolder, true); } catch (IOException) { }
		}

		/// <summary>Loads a scene as the Player does (the boot scene by default).</summary>
		protected static void Start(string scene = "CommonScene")
		{
			Application.LoadLevel(scene);
			EngineHost.Frame();
		}

		/// <summary>Player commands (tap, send, input, wait, frames ...); a command naming an object fails the test if it is not on screen.</summary>
		protected static void Do(params string[] commands)
		{
			foreach (string command in commands)
			{
				string[] words = command.Split(' ');
				if (words[0] == "tap" || words[0] == "drag" || words[0] == "send" || words[0] == "input")
					Assert.True(Player.Program.Find(words[1]) != null, "not on screen: " + words[1]);
				Player.Program.Execute(command);
			}
		}

		/// <summary>Runs frames until done holds; fails the test after maxSeconds of game time.</summary>
		protected static void Until(Func<bool> done, float maxSeconds = 60f, string what = null)
		{
			Assert.True(EngineHost.RunUntil(done, maxSeconds), "timed out waiting for " + (what ?? "the game"));
		}

		/// <summary>A new player: boot, title, user policy agreed, new game registered; the game goes to the tutorial.</summary>
		protected static void StartAsNewUser()
		{
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart", "wait 3", "tap ConfirmWindowButton(Clone)", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1", "tap NewGameButton");
			UntilScene("Tutorial");
		}

		/// <summary>A registered player whose tutorial is over, started again from the boot scene to the home screen.</summary>
		protected static void StartAtHome()
		{
			StartAsNewUser();
			EngineHost.Reset();
			TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_COMP);
			TutorialManager.AddTutorialFlag(GameDefine.TutorialStateFlag.TUTORIAL_COMP);
			StartToHome();
		}

		/// <summary>A player past the tutorial started from the boot scene, through the title, to the home screen.</summary>
		protected static void StartToHome()
		{
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			UntilScene("MainMenu", 120f);
		}

		/// <summary>A returning player on my page: the day's login bonus taken.</summary>
		protected static void StartAtMyPage()
		{
			StartAtHome();
			Until(() => Player.Program.Find("ConfirmWindowIconTop(Clone)") != null, 10f, "today's login bonus");
			Do("tap ConfirmWindowButton(Clone)", "wait 1", "send LoginBonusDisplay(Clone) OnConfirmButton");
			UntilDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
		}

		protected static HomeSceneManager Home => UnityEngine.Object.FindObjectOfType<HomeSceneManager>();

		/// <summary>The text of a label on screen (null when it is not there).</summary>
		protected static string Label(string path) => Player.Program.Find(path)?.GetComponent<UILabel>().text;

		/// <summary>Runs until the home scene shows that display and its switch is over.</summary>
		protected static void UntilDisplay(HomeSceneManager.DisplayState state, float maxSeconds = 30f)
		{
			Until(() => Home != null && Home.currentState == state && UnityEngine.Object.FindObjectOfType<DisplayChanger>() == null, maxSeconds, "display " + state);
			Do("wait 1");
		}

		/// <summary>The tips shown while the next scene loads, closed once they may be.</summary>
		protected static void UntilTips()
		{
			Until(() => Player.Program.Find("TipsWindow(Clone)") != null && ScreenManager.TipsNextEnable, 30f, "the tips");
			Do("tap ConfirmWindowButton(Clone)");
		}

		/// <summary>The nearest living enemy of the battle (obstacles aside).</summary>
		protected static GameBattleObjectBase NearestEnemy() => UnityEngine.Object.FindObjectsOfType<GameBattleObjectBase>()
			.Where(o => o.IsAlive && !(o is GameBattleObjectObstacle)).OrderBy(o => o.transform.position.z).FirstOrDefault();

		/// <summary>Pulls the player straight away from the target (as far as the screen's 300 pixels) and lets go: the shot is fired.</summary>
		protected static void Shoot(GameBattleObjectBase target)
		{
			Vector3 away = (GameCommonReference.PlayerTransform.position - target.transform.position).normalized * 300f;
			Do("drag Player " + (int)away.x + " " + (int)away.z);
			Until(() => GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_TURN, 10f, "the shot");
		}

		/// <summary>The result's two OKs (its common footer, with tower also the tower's), then the windows of the missions the clear fulfilled, closed: their titles.</summary>
		protected static List<string> ThroughRewards(bool tower = false)
		{
			for (int i = 0; i < 2; i++)
			{
				Until(() => Player.Program.Find("ResultDisplay/_footerGroup_Common") != null || tower && Player.Program.Find("ResultDisplay/_footerGroup_Tower") != null, 20f, "the result's OK");
				Do("send ResultDisplay OnConfirmButton", "wait 2");
			}
			var titles = new List<string>();
			while (Player.Program.Find("ConfirmWindowMissionDetail(Clone)") != null)
			{
				titles.Add(Label("ConfirmWindowMissionDetail(Clone)/Title"));
				Do("send CommonWindowBase(Clone) OnClose", "wait 1");
			}
			return titles;
		}

		/// <summary>
		/// The battle won: the tips closed, then each turn a shot at the nearest monster, else the nearest enemy (pulled straight
		/// away from it), until the result's tips and the way home.
		/// </summary>
		protected static void WinBattle()
		{
			UntilTips();
			Until(() => GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN, 30f, "the first turn");
			while (GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN)
			{
				GameBattleObjectBase target = null;
				Until(() => (target = UnityEngine.Object.FindObjectsOfType<GameBattleObjectBase>().Where(o => o.IsAlive && o.IsMonster())
					.OrderBy(o => o.transform.position.z).FirstOrDefault() ?? NearestEnemy()) != null, 10f, "an enemy");
				Do("wait 1");
				Shoot(target);
				Until(() => GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN
					|| GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.RESULT, 60f, "the next turn");
			}
			UntilTips();
			UntilScene("MainMenu");
		}

		/// <summary>The result's rewards (OK twice, the common or the tower's footer), the missions the clear fulfilled, no follow of the helper and the ranking unlocked if it was, back to the quest's screen.</summary>
		protected static void ThroughResult(State back)
		{
			ThroughRewards(tower: true);
			Until(() => UnityEngine.Object.FindObjectOfType<ConfirmWindowResultGuest2>() != null, 10f, "the helper's window");
			Do("tap ConfirmWindowButton(Clone)", "wait 1");
			if (UnityEngine.Object.FindObjectOfType<ConfirmWindowTitle>() != null)
			{
				Do("tap ConfirmWindowButton(Clone)", "wait 1");
			}
			UntilDisplay(back);
		}

		/// <summary>From my page the tower's top, past its opening story the first time.</summary>
		protected static void ToTowerTop(bool first)
		{
			Do("send MyPageTopDisplay OnTowerButton");
			if (first)
			{
				UntilScene("Novel");
				Do("wait 1", "send MainSystem OnSkip");
				UntilScene("MainMenu");
			}
			UntilDisplay(State.QUEST_TOWER_TOP);
		}

		/// <summary>The quest of the stage display's first stage started with the first helper.</summary>
		protected static void StartFirstStage()
		{
			Do("tap QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1");
			UntilDisplay(State.QUEST_FRIEND);
			Do("tap friendCellPrefab(Clone)");
			UntilDisplay(State.QUEST_CONFIRM);
			Do("send QuestConfirmDisplay OnConfirmOKButton");
		}

		/// <summary>The stage display's first stage started and won by shots: the result, past its score.</summary>
		protected static void WinFirstStage()
		{
			StartFirstStage();
			WinBattle();
			UntilDisplay(State.RESULT);
			Until(() => Player.Program.Find("_crownScoreGroup(Clone)/nextBtn") != null, 10f, "the score");
			Do("send _crownScoreGroup(Clone) OnGoNext", "wait 2");
		}

		/// <summary>
		/// A tower quest from the tower's stage display, won by shots: the result's climb and tower items as it shows them,
		/// then back to the stage display.
		/// </summary>
		protected static TowerQuestResultStatus TowerQuest()
		{
			WinFirstStage();
			TowerQuestResultStatus tower = DataManager.GetQuestResultStatus().tower;
			Assert.Equal(tower.GetTotalPoint().ToString(), Label("_towerGetClimbHeightGroup(Clone)/item_point/lbl_point"));
			Do("send _towerGetClimbHeightGroup(Clone) OnGoNext", "wait 3");
			Assert.Equal(tower.towerItemCount.ToString(), Label("_towerGetMarbleGroup(Clone)/item_currentPoint/lbl_point"));
			Do("send _towerGetMarbleGroup(Clone) OnGoNext", "wait 2");
			ThroughResult(State.QUEST_STAGE);
			return tower;
		}

		protected static void UntilScene(string scene, float maxSeconds = 60f)
		{
			Until(() => Application.loadedLevelName == scene && !GameManager.IsChangeScene(), maxSeconds, "scene " + scene);
		}
	}
}
