/*
 * Lets the user step through a list of asset categories, each an AssetsCheckList, and send a
 * chosen name to that category's Action. SetAllAssetCheckList stores the categories and shows the
 * first one. SetInputForm then points the label, the input and the load, next and previous buttons
 * at whichever category is current. Typing in the input filters the current category's names by
 * prefix into a popup.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * AssetViewer用のUI
 **/
public class AssetsCheckFileInputForm : MonoBehaviour {
	private int _currentIndex = 0;

	private string resourceName = string.Empty;

	private List<AssetsCheckList> _resourceAllList = null;
	private AssetsCheckList _currentResourceList = null;

	/// <summary>
	/// Keeps the stored name and the input's visible text in step, so the load button, which reads
	/// the input back, sends any hand-edited text.
	/// </summary>
	public void SetResourceName(string name) {
		resourceName = name;
		_input.value = resourceName;
	}

	public void SetAllAssetCheckList(List<AssetsCheckList> allList) {
		_resourceAllList = allList;
		Initialize();
	}

	private void Initialize() {
		_currentIndex = 0;

		if (_resourceAllList != null) {
			SetInputForm(_resourceAllList[_currentIndex]);

			// リソースリスト操作
			_categoryNextButton.clickAction = delegate() {
				_currentIndex++;
				// Wraps around in both directions: with 3 categories, next from index 2 goes to 0,
				// and prev from 0 goes to 2.
				if (_currentIndex >= _resourceAllList.Count) {
					_currentIndex = 0;
				}
				SetInputForm(_resourceAllList[_currentIndex]);
			};
			
			_categoryPrevButton.clickAction = delegate() {
				_currentIndex--;
				if (_currentIndex < 0) {
					_currentIndex = _resourceAllList.Count - 1;
				}
				SetInputForm(_resourceAllList[_currentIndex]);
			};
		}

		//入力イベント
		_input.onChange.Add(new EventDelegate(this, "OnInputChange"));
	}

	void OnInputChange() {
		string searchName = _input.value;//入力された文字で絞る
		_popup.Close();
		_popup.Clear();
		//　検索
		List<string> result = _currentResourceList.FindAll((string name) => name.StartsWith(searchName));
		// When more than 10 names match, only the first 9 go into the popup.
		if(result.Count > 10) {//数量制限かけとく
			result = result.GetRange(0,9);
		}
		//ポップアップリストにいれる
		_popup.items = result;
		//ポップアップをだす
		_popup.Show();
	}

	private void SetInputForm(AssetsCheckList list) {
		_currentResourceList = list;

		_objectTypeLabel.text = _currentResourceList.ObjectTypeName;
		
		_input.defaultText = _currentResourceList.ObjectNameFormat;
		
		SetResourceName(_currentResourceList.GetCurrentName());
		
		//ロード
		_loadBtn.clickAction = delegate() {
			resourceName = _input.value;

			list.Action(resourceName);
		};
		//次
		_nextBtn.clickAction = delegate() {
			// Moves the category's own cursor, shows the new name, and runs Action at once with no
			// separate load press.
			SetResourceName(_currentResourceList.GetNextName());
			
			list.Action(resourceName);
		};
		//前
		_prevBtn.clickAction = delegate() {
			SetResourceName(_currentResourceList.GetPrevName());
			
			list.Action(resourceName);
		};
	}

	// category UI
	[SerializeField]
	private UILabel _objectTypeLabel;

	// Asset list.
	[SerializeField]
	private UIPopupList _popup;

	[SerializeField]
	private UIInput _input;

	// category button
	[SerializeField]
	private UchihimeButtonBase _categoryNextButton;
	[SerializeField]
	private UchihimeButtonBase _categoryPrevButton;

	// Operation buttons
	[SerializeField]
	private UchihimeButtonBase _nextBtn;
	[SerializeField]
	private UchihimeButtonBase _prevBtn;
	[SerializeField]
	private UchihimeButtonBase _loadBtn;
}
