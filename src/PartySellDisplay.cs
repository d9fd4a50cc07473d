/*
 * Shows the sale confirmation for the princesses handed over in partyManager.TmpHimeList and
 * performs the sale. The first 8 entries are copied into fixed slots padded with null.
 * UpdateBySelected totals their SellPrice into the price panel and creates or refreshes one icon
 * per slot. Confirming opens a yes/no window, which adds a warning when any entry has Rarelity 3
 * or more. Yes starts RequestSell, which sends the OriginalIds through HimeSale and waits for a
 * callback. On success it shows a completion window, clears TmpHimeList and returns to
 * PARTY_SELL_BASE when that window closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PartySellDisplay : PartyDisplayBase
{
	/// <summary>
	/// Also caps selection in PartySellBaseDisplay, and must not exceed the number of "Empty0",
	/// "Empty1"… children under "Selected" that UpdateBySelected looks up.
	/// </summary>
	public const int MAX_MATERIAL_SIZE = 8;
	[SerializeField]
	private UISprite _confirmButton;
	[SerializeField]
	private GameObject _confirmContainer;
	private int _gameMoney;
	private List<HimeWork> _selectedList;
	private List<PrincessIconController> _iconList;
	/// <summary>
	/// Created in OnPartyStart and used by every UpdateBySelected, so OnPartyStart has to run
	/// first.
	/// </summary>
	private PartyPrice _price;
	protected override void OnPartyStart()
	{
		this._price = PartyPrice.Create(this._confirmContainer, Localization.Get("sell_confirm_title"), Vector3.zero);
	}
	public override void OnEnableStart()
	{
		HomeSceneManager homeSceneManager = base.partyManager.GetHomeSceneManager();
		homeSceneManager.GetHeaderComponent().SetTitleBar(Localize.Get("party_sell_title"), HomeHeaderButton.LeftType.BACK, delegate
		{
			// Going back leaves TmpHimeList intact, so the base screen restores the same
			// selection.
			homeSceneManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_SELL_BASE, 1f);
		}, HomeHeaderButton.RightType.NONE, null);
		if (base.CheckCurrentHimeInfo())
		{
			return;
		}
		base.SetActive(true);
		List<HimeWork> tmpHimeList = base.partyManager.TmpHimeList;
		this._selectedList = new List<HimeWork>();
		// Three handed-over entries give three slots plus five nulls, and entries past the eighth
		// are dropped.
		for (int i = 0; i < MAX_MATERIAL_SIZE; i++)
		{
			if (tmpHimeList.Count > i)
			{
				this._selectedList.Add(tmpHimeList[i]);
			}
			else
			{
				this._selectedList.Add(null);
			}
		}
		this.UpdateBySelected();
	}
	public override void OnDisableComplete()
	{
		if (base.CheckCurrentHimeInfo())
		{
			return;
		}
		if (this._iconList != null)
		{
			using (List<PrincessIconController>.Enumerator enumerator = this._iconList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PrincessIconController current = enumerator.Current;
					UnityEngine.Object.Destroy(current.gameObject);
				}
			}
			this._iconList.Clear();
			// Setting the list to null makes the next UpdateBySelected create fresh icons.
			this._iconList = null;
		}
		base.SetActive(false);
	}
	private void UpdateBySelected()
	{
		this._gameMoney = 0;
		using (List<HimeWork>.Enumerator enumerator = this._selectedList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				HimeWork current = enumerator.Current;
				if (current != null)
				{
					this._gameMoney += current.SellPrice;
				}
			}
		}
		this._price.UpdatePrice(this._gameMoney);
		// The first call creates icons at each Empty{i} position, pulled to z -1. Later calls
		// update them in place with IconMode.NONE instead of LV. Click and long press both open
		// OnPrincessIconLong.
		if (this._iconList == null)
		{
			this._iconList = new List<PrincessIconController>();
			Transform transform = base.transform.Find("Selected");
			for (int i = 0; i < MAX_MATERIAL_SIZE; i++)
			{
				PrincessIconController princessIconController = PrincessIconController.CreateFull(transform.gameObject, this._selectedList[i], PrincessIconController.IconMode.LV, true);
				Vector3 localPosition = transform.Find("Empty" + i).localPosition;
				localPosition.z = -1f;
				princessIconController.transform.localPosition = localPosition;
				princessIconController.ClickAction = new Action<PrincessIconController>(this.OnPrincessIconLong);
				princessIconController.LongPressAction = new Action<PrincessIconController>(this.OnPrincessIconLong);
				princessIconController.SetDepth(10);
				this._iconList.Add(princessIconController);
			}
		}
		else
		{
			for (int j = 0; j < MAX_MATERIAL_SIZE; j++)
			{
				this._iconList[j].UpdateIcon(this._selectedList[j], PrincessIconController.IconMode.NONE);
			}
		}
	}
	private void OnConfirmButton()
	{
		bool flag = false;
		using (List<HimeWork>.Enumerator enumerator = this._selectedList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				HimeWork current = enumerator.Current;
				if (current != null)
				{
					// Null slots are skipped; any remaining entry whose Rarelity casts to 3 or
					// more triggers the warning text.
					if ((int)current.Rarelity >= 3)
					{
						flag = true;
					}
				}
			}
		}
		SoundManager.PlaySE("Common", "decision", false);
		ConfirmWindow confirmWindow = ConfirmWindow.Create<ConfirmWindow>(base.partyManager.GetHomeSceneManager().gameObject);
		StringBuilder stringBuilder = new StringBuilder();
		if (flag)
		{
			stringBuilder.Append(Localize.Get("party_window_rare_warning") + "\n\n");
		}
		// Uses the total computed by the last UpdateBySelected.
		stringBuilder.Append(string.Format(Localize.Get("party_window_sell_confirm"), this._gameMoney));
		confirmWindow.MainText = stringBuilder.ToString();
		confirmWindow.MainTextAlign = ConfirmWindow.Align.CENTER;
		confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, delegate(ConfirmWindow cancel)
		{
			cancel.Close();
		}, 0f);
		confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, delegate(ConfirmWindow ok)
		{
			ok.Close();
			base.StartCoroutine(this.RequestSell());
		}, 0f);
		confirmWindow.Open();
	}
	private IEnumerator RequestSell()
	{
		// Polled once per frame; both callbacks clear isConnecting, and on failure the coroutine
		// simply ends with no message and no change to the selection.
		bool isConnecting = true;
		bool isFailed = false;
		List<int> orgs = new List<int>();
		foreach (HimeWork w in this._selectedList)
		{
			if (w != null)
			{
				orgs.Add(w.OriginalId);
			}
		}
		UchihimeGameService.Instance.HimeSale(orgs, delegate
		{
			DebugManager.DrawDebugMessageBox("PartySell:success", 3f);
			isConnecting = false;
		}, delegate(SgApiErrorInfo errorInfo)
		{
			isFailed = true;
			isConnecting = false;
		});
		while (isConnecting)
		{
			yield return 0;
		}
		if (isFailed)
		{
			yield break;
		}
		ConfirmWindow completeWindow = base.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_sell_ok"));
		completeWindow.endAction = delegate
		{
			base.partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_SELL_BASE, 1f);
		};
		// The completion window is already open here; its endAction runs only when it closes,
		// after this clear and header refresh.
		base.partyManager.TmpHimeList.Clear();
		base.partyManager.GetHomeSceneManager().GetHeaderComponent().UpdateStatus();
		yield break;
	}
}
