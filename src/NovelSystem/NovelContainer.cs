/*
 * Turns script lines into a list of command objects, records where each label sits, and then runs
 * the commands one at a time as coroutines. Each line is split into a command type and argument
 * text, and the type is created by reflection and then parsed. DownloadWithAssetBundle is meant to
 * run before execution: it fetches any asset bundles the commands name that are not yet present,
 * shows a weighted progress bar, and then sets isDownLoaded. GotoLabel and GotoNextLabel move the
 * cursor that NextExecute reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NovelSystem;

namespace NovelSystem
{

	public class NovelContainer
	{
		private List<CommandBase> _commandList;
		/// <summary>
		/// Maps label text to _commandList.Count taken right after the label was added, which is
		/// one past the label's own index; a repeated label text makes Add throw.
		/// </summary>
		private Dictionary<string, int> _labelList;
		/// <summary>
		/// Label texts in script order, so GotoNextLabel can step from one label to the one after
		/// it.
		/// </summary>
		private List<string> _serializeLabelList;
		public bool isDownLoaded = false;

		
		private int _currentIndex;
		/// <summary>
		/// Position in _serializeLabelList of the label that follows the last one jumped to; it
		/// starts at 0, the first label.
		/// </summary>
		public int _nextLabelIndex;
		
		public NovelContainer(List<string> list)
		{
			_commandList = new List<CommandBase>();
			_labelList = new Dictionary<string, int>();
			_serializeLabelList = new List<string>();
			_currentIndex = 0;

			foreach(string commandText in list)
	 		{
				KeyValuePair<CommandType, string> pair = Utility.SplitCommand(commandText);
				CommandBase cb = CreateCommand( pair.Key, pair.Value );

				if(cb == null)
				{
					Debug.LogError("Class not found! pair.Key:" + pair.Key + " pair.Value:" + pair.Value + "\n > " + commandText);
					MainSystem.ErrorAction();
					// Parsing stops at the first bad line, so only the commands before it remain.
					break;
				}

				_commandList.Add(cb);
				
				if(pair.Key == CommandType.LABEL)
				{
					Label label = (Label)cb;
					_labelList.Add( label.GetLabelText() , _commandList.Count);
					_serializeLabelList.Add(label.GetLabelText());
				}
			}
			
		}
		
		public bool executing { get; private set; }
		
		
		//Assetsをダウンロードする

		//スクリプト内のアセットから必要なAssetBundleを抜き出して
		//一つでもDLしてないAssetBundleがあったらダウンロードを行う
		public IEnumerator DownloadWithAssetBundle(MainSystem system)
		{
			List<string> download_list = new List<string>();
			
			//スクリプト内のアセットが足りているかチェック
			foreach(CommandBase command in _commandList)
			{
				string assetBName = command.GetAssetName();
				
				//足りていなかった場合はダウンロードリストに入れておく
				if(assetBName!=null && !AssetDataBaseManager.Instance.IsDownloaded(assetBName))
				{
					download_list.Add(assetBName);
				}
			}

			//もし、DLするものがあったら実行する
			if(download_list.Count > 0)
			{
				//ダウンロードするアセットの数
				int total_cnt = download_list.Count;
				//どのアセットがどの位ロードしたかを計算するのにつかう一時変数
				float one_size = 100f;
				float progress = 0f;
				float progress_max = 0f;
				
				//ダウンロードする率を100として、どの位%を使うか計算
				if(total_cnt > 0)
				{
					// Each asset gets an equal share of 100; with 4 assets, one_size is 25.
					one_size = 100f / total_cnt;
				}
		
				AssetDownloadManager.Instance.RequestDownloadList(download_list);
				//画上に読み込み中の表記を出す
				ScreenManager.ShowProgress();
				ScreenManager.ShowLoading();
		
				foreach(string asset in download_list)
				{
					//このアセットを読み込む前の値を保管
					float prev_progress = progress;
					//ダウンロードが終わるまで待機
					//今何％であるかを計算し、
					//今回のアセット分も合わせて何パーセントのDLが完了しているかを計算し、
					while(!AssetDataBaseManager.Instance. IsDownloaded(asset))
					{
						float current_progress = AssetDownloadManager.Instance.Progress;
						// This treats Progress as a 0..1 fraction. Example: on the 2nd of 4
						// assets, prev_progress is 25, and Progress 0.5 gives 37.5, which shows as
						// 0.375.
						progress = prev_progress + current_progress * one_size;
						
						//progress_maxは巻き戻りを防止しているので進捗の最大値というだけ
						if(progress_max < progress)
						{
							progress_max = progress;
							ScreenManager.UpdateProgress(progress_max/ 100f, true);
						}
						yield return 0;
					}
					//同梱されているアセットは再ダウンロードはなく、飛ばされるのでforをぬけたら強制的に1アセット分
					progress = prev_progress + one_size;
					if(progress_max < progress)
					{
						progress_max = progress;
					}
					ScreenManager.UpdateProgress(progress_max/ 100f, true);
				

					yield return 0;
				}
				// The bar is forced to full and held for one second before it is hidden.
				bool downLoadProcess = false;
				if (downLoadProcess == false)
				{
					ScreenManager.UpdateProgress(1f, true);
					downLoadProcess = true;
					yield return new WaitForSeconds(1f);
				}
				ScreenManager.HideProgress();
				ScreenManager.HideLoading();
				Debug.LogWarning("========== Asset DownLoad Comp!! ==========");
			}
			
			// This is set whether or not anything was downloaded.
			isDownLoaded = true;
		}

		public IEnumerator NextExecute(MainSystem system)
		{
			// Past the end, or when the system reports an end command, nothing runs and the index
			// does not move.
			if (_commandList.Count <= _currentIndex || system.IsEndCommand)
			{
				yield break;
			}
			
			if(_commandList[_currentIndex] == null)
			{
				Debug.LogError("Invalid command!");
				_currentIndex++;
				yield break;
			}
			
			Debug.Log(_commandList[_currentIndex].GetCommandType().ToString());
			//Executeを実行して、終わるまで待つ
			yield return system.StartCoroutine(_commandList[_currentIndex].Execute(system));
			
			
			_currentIndex++;
			yield break;
		}

		public bool IsEnd
		{
			get
			{
				if (_commandList.Count <= _currentIndex)
				{
					return true;
				}
				return false;
			}
		}

		public void GotoLabel(string labelName)
		{
			int index;

			if (_labelList.TryGetValue(labelName, out index))
			{
				// Example: a label at index 2 was stored as 3. This sets 2, and the ++ in
				// NextExecute then moves to 3, the first command after the label.
				_currentIndex = index-1;
				// Label texts are unique, because Add would have thrown on a repeat, so IndexOf
				// finds this label. Adding 1 points at the label that follows it.
				int next =  _serializeLabelList.IndexOf(labelName) + 1;  
				_nextLabelIndex = next;
			}
			else
			{
				Debug.LogError("Not found Label! : " + labelName);
			}
		}
		
		public void GotoNextLabel()
		{
			// Once the last label has been reached, this does nothing.
			if(_nextLabelIndex < _serializeLabelList.Count)
			{
				string label = _serializeLabelList[_nextLabelIndex];
				GotoLabel(label);
			}
		}

		public bool HasNextLabel()
		{
			return _serializeLabelList.Count > _nextLabelIndex ? true : false;
		}

		private CommandBase CreateCommand(CommandType type, string val)
		{
			//実行ファイルを探し、なかったらnullを返すし、あったらコンストラクタを実行してParseを実行する
			string className = Utility.GetCommandClassName(type);
			// The class is looked up by name in the NovelSystem namespace. Null is returned when
			// no such type exists, and the constructor logs that case.
			System.Type cType = System.Type.GetType("NovelSystem." + className);
			if(cType == null)
			{
				return null;
			}

			// This needs a parameterless constructor.
			CommandBase cb = (CommandBase)System.Activator.CreateInstance(cType);
			
			try
			{
				cb.Parse(val);
			}
			catch
			{
				Debug.LogError("Novel ParseError step:" + cb.GetType() + " val:" + val);
				MainSystem.ErrorAction();
				// A parse failure returns null, so the constructor also logs it and calls
				// ErrorAction again.
				return null;
			}
			Debug.Log(cb.GetType() + " " + val);
			return cb;

		}
	}
}
