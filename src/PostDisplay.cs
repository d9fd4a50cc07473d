/*
 * Shows the player's post list and lets each post be claimed. On start it fetches the posts, sorts
 * them by ascending postId, builds one cell per post plus a trailing banner cell in a drag area,
 * then stores the highest postId as last read and clears the unread count. Tapping a cell shows
 * its message if it has one and then claims it. A successful claim shows the gift name, and
 * closing that window removes the cell and restores the scroll position. _pullFlg and the disabled
 * drag panel block a second claim while one is pending.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PostDisplay : DisplayBase
{
	[SerializeField]
	private GameObject _postCellPrefab;

	private HomeSceneManager _manager;
	private CommonDragArea _dragArea;
	private List<PostCell> _postCells;
	/// <summary>
	/// Kept apart from _postCells so that list counts only real posts; the banner is removed once
	/// the last post cell goes.
	/// </summary>
	private PostCell _shabiBannerPostCell;

	/// <summary>
	/// Set on a tap and cleared when the claim request succeeds or fails; while true, taps are
	/// ignored.
	/// </summary>
	private bool _pullFlg = false;

	public override void OnStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		_dragArea = CommonDragArea.Create(gameObject);
		_dragArea.CellWidth = 640f;
		_dragArea.CellHeight = 145f;

		// Hidden here and shown again in OnEnableComplete.
		_dragArea.DragPanel.scrollBar.SetHide();
		_dragArea.DragPanel.enabled = true;

		_postCells = new List<PostCell>();

		// Runs when the request returns; a null or empty list opens the empty window and builds no
		// cells.
		GetPost((post) =>
			{
				if (post == null || post.Count <= 0)
				{
					OpenPostEmptyWindow();
					return;
				}

				// Ascending by postId, so ids 7, 3, 5 become 3, 5, 7.
				post.Sort((PostItemInfo a, PostItemInfo b) =>
					{
						int returnValue = 0;

						if (a.postId > b.postId)
						{
							returnValue = 1;
						}
						else if (a.postId < b.postId)
						{
							returnValue = -1;
						}

						return returnValue;
					});

				// Tracks the largest postId seen; with ids 3, 5, 7 it ends as 7.
				long readingPostId = 0;

				for (int i = 0; i < post.Count; i++)
				{
					if (readingPostId < post[i].postId)
						readingPostId = post[i].postId;

					GameObject cell = (GameObject)GameObject.Instantiate(_postCellPrefab);
					PostCell postCell = cell.GetComponent<PostCell>();
					postCell.Setup(post[i]);
					postCell.ClickAction = (cellView) =>
					{
						PostCell postItem = (PostCell)cellView;
						OnClickPostItem(postItem);
					};
					// Post cells get indices 0, -1, -2 and so on, while the banner cell gets 1.
					postCell.Index = -i;
					cell.name = "POST_ID_" + post[i].postId + "_Index_" + i;
					_dragArea.CellAdd(postCell);
					_postCells.Add(postCell);

					// A collider sized to the cell (640 by 145) is added if the prefab lacks one.
					BoxCollider cellCollider = cell.GetComponent<BoxCollider>();
					Debug.Log("cellCollider == null : " + postCell.Index + " | " + (cellCollider == null));

					if (cellCollider == null)
					{
						cellCollider = cell.AddComponent<BoxCollider>();
					}

					cellCollider.size = new Vector3(_dragArea.CellWidth, _dragArea.CellHeight, 1);
				}

				// Added after every post cell, so it sits last in the drag area.
				PostCell bannerCell = CreateShabiBannerCell(1);
				_dragArea.CellAdd(bannerCell);
				_shabiBannerPostCell = bannerCell;

				// The drag panel is set up only after all cells exist.
				_dragArea.SetDefaultDragPanel();
				_dragArea.SetInitialize();

				DataManager.GetLocalUserData().SetLastReadingPostId(readingPostId);
				DataManager.SetUnreadAndNewPostCt(0);
			},
			(fail) =>
			{
				// On failure the error is only logged, and no cells or empty window are shown.
				Debug.LogError(fail.errorMsg);
			});
	}
	
	/// <summary>
	/// Its close button disables its colliders against repeat taps, returns to MYPAGE_TOP, then
	/// closes.
	/// </summary>
	private void OpenPostEmptyWindow()
	{
		var window = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
		window.MainText = Localize.Get("mypage_post_empty");
		window.MainTextAlign = ConfirmWindow.Align.CENTER;
		window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (w) =>
		{
			w.SetButtonColliderEnable(false);
			_manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
			w.Close();
		});
		window.Open();
	}

	public override void OnUpdate()
	{

	}

	public override void OnEnableStart()
	{
		_manager.GetHeaderComponent().SetTitleBar(Localize.Get("mypage_post_title"), HomeHeaderButton.LeftType.BACK,
			() => {
				_manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
			});
	}

	public override void OnEnableComplete()
	{
		if (_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetShow();
		}
	}

	public override void OnDisableStart()
	{
		if (_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetHide();
		}
	}

	public override void OnDisableComplete()
	{
		_manager.UnRegistDisplay(HomeSceneManager.DisplayState.MENU_POST);
		Destroy(gameObject);
	}

	/// <summary>
	/// An empty mesg claims at once; otherwise the claim runs from endAction after the message
	/// window closes.
	/// </summary>
	private void OnClickPostItem(CommonCellBase cell)
	{
		PostCell postItem = (PostCell)cell;

		if (_pullFlg)
		{
			return;
		}

		_pullFlg = true;
		_dragArea.DragPanel.enabled = false;

		if (string.IsNullOrEmpty(postItem.Post.mesg))
		{
			PostPull(cell, postItem.Post.postId);
		}
		else
		{
			var mesgWindow = CommonWindowBase.Create<ConfirmWindowPostMesg>(gameObject);
			mesgWindow.Title = postItem.Post.title;
			mesgWindow.MainText = postItem.Post.mesg;
			mesgWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.RECIEVE, (cw) =>
				{
					mesgWindow.Close();
				});
			mesgWindow.endAction = () =>
			{
				PostPull(cell, postItem.Post.postId);
			};
			mesgWindow.Open();
		}
	}

	private void PostPull(CommonCellBase cell, long postId)
	{
		// Captured before the request so the list can return to the same scroll position after the
		// cell is removed.
		var currentScrollRate = _dragArea.DragPanel.scrollBar.posRate;

		UchihimeGameService.Instance.PostPull(postId,
			(success) =>
			{
				// The flag clears when the success reply arrives, but dragging resumes only in
				// endAction after the window closes.
				_pullFlg = false;

				var pw = CommonWindowBase.Create<ConfirmWindow>(gameObject);
				pw.MainText = string.Format(Localize.Get("mypage_post_success"), GetGiftName(success));
				pw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
					(cw) =>
					{
						// The claimed cell leaves the drag area, is destroyed and is dropped from
						// _postCells; if none remain, the banner goes too.
						_dragArea.CellRemove(cell, gameObject);
						Destroy(cell.gameObject);		
						_postCells.Remove((PostCell)cell);

						if (_postCells.Count <= 0)
						{
							_dragArea.CellRemove(_shabiBannerPostCell, gameObject);
							Destroy(_shabiBannerPostCell.gameObject);
							_shabiBannerPostCell = null;
						}

						_dragArea.SetInitialize(currentScrollRate);
						_dragArea.SetDefaultDragPanel();
						pw.Close();
					});
				pw.endAction = () =>
				{
					// Once the last post is claimed, the empty window follows this one.
					if (_postCells.Count == 0)
					{
						OpenPostEmptyWindow();
					}

					_dragArea.DragPanel.enabled = true;
				};
				pw.Open();
			},
			(fail) =>
			{
				// A failed claim shows nothing; it only unblocks taps and dragging.
				_pullFlg = false;
				_dragArea.DragPanel.enabled = true;
			});
	}

	private void GetPost(Action<List<PostItemInfo>> post, Action<SgApiErrorInfo> fail)
	{
		UchihimeGameService.Instance.GetPostList((success) =>
			{
				post(success);
			}, (error) =>
			{
				fail(error);
			});
	}

	/// <summary>
	/// An item gift returns its item name; otherwise only the first giftHimeList entry is formatted
	/// with its degree and full name. "not defined!!" is returned when neither is available.
	/// </summary>
	private string GetGiftName(PostPullDto post)
	{
		string giftName = "not defined!!";

		if (post.giftItem == null)
		{
			if (post.giftHimeList == null || post.giftHimeList.Count == 0)
			{
				Debug.LogError("Post Data Nothing!");
				return giftName;
			}

			HimeInfo himeInfo = DataManager.GetHimeInformation(post.giftHimeList[0].GetId());

			if (himeInfo == null)
			{
				Debug.LogError("Post Data HimeInfo Nothing!");
				return giftName;
			}

			return string.Format(Localize.Get("post_princess"), himeInfo.GetWord(GameDefine.HimeWordType.DEGREE), himeInfo.GetWord(GameDefine.HimeWordType.FULL_NAME));
		}

		return GameDefine.GetItemName(post.giftItem, false);
	}

	/// <summary>
	/// Built from the post prefab, but no click action or collider is set here.
	/// </summary>
	private PostCell CreateShabiBannerCell(int index)
	{
		GameObject cell = (GameObject)GameObject.Instantiate(_postCellPrefab);
		PostCell postCell = cell.GetComponent<PostCell>();
		postCell.SetShabiBanner();
		postCell.name = "SHABIBANNER_Index_" + index;
		postCell.Index = index;

		return postCell;
	}
}
