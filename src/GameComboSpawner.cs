/*
 * Keeps a ring of GameComboContainer components and shows combos on them in turn. Awake collects
 * every container under the parent object. For each combo count of 2 or more, the next container
 * is shifted back in z by the count and animated one frame later. The container used on the spawn
 * before is hidden on the same frame. A count of -1 resets every container and sets the ring back
 * to the start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;

/// <summary>
/// コンボを管理するOBJ
/// 複数のコンボOBJをQueueに入れて後ろにあるコンボを消す
/// </summary>
public class GameComboSpawner : MonoBehaviour
{
	
	public int 			maxCount = 3;
	public Camera		targetCamera;
	public GameObject 	prefabObject;

	private 	static readonly Vector3[] 		CREATE_OFFSET_X = new Vector3[]{
	Vector3.zero
	};
	
	private List<GameComboContainer> _comboContainers;
	
	
	/// <summary>
	/// Each read moves the shared index forward before returning. With three containers and index
	/// 2, it sets index to 0 and returns the first container.
	/// </summary>
	private GameComboContainer Container {
		get { 
			if (_comboContainers.Count == 0)
				return null;
			
			index = (index + 1) % _comboContainers.Count;
			
			return _comboContainers [index];
		}
	}
	
	/// <summary>
	/// Called after Container, this gives the container used just before, wrapping index 0 round to
	/// the last entry.
	/// </summary>
	private int prevIndex {
		get {
			int _prevIndex = index - 1;
			if (_prevIndex == -1) _prevIndex = _comboContainers.Count - 1;
			return _prevIndex;
		}
	}
	
	private int currentIdx;
	
	private int index;
	
	private int currentComboCount;
	
	// リストの初期化
	private void Awake ()
	{
		_comboContainers = new List<GameComboContainer>();
		// Searching from the parent picks up sibling containers as well as this object's own
		// children.
		GameComboContainer[] hoge = transform.parent.GetComponentsInChildren<GameComboContainer>();
		_comboContainers.AddRange(hoge);
	}

	// Use this for initialization
	private void Start ()
	{

	}

	// Update is called once per frame
	private void Update ()
	{
		
	}
	/// <summary>
	/// Nullremove.
	/// </summary>
	public 	void RemoveNull()
	{
		if(_comboContainers == null) {
			return;
		}
		_comboContainers.RemoveAll(item => item == null);
	}
	
	public void CoordinateImages ()
	{
		
		int count = 0;
		// With maxCount 3, the fourth child and every later one are destroyed and dropped from the
		// list.
		foreach (Transform child in transform) {
			count++;
			if (count > maxCount) {
				Destroy (child.gameObject);
				_comboContainers.Remove (child.GetComponent<GameComboContainer> ());
			}
		}
		
		RemoveNull ();
	}
	
	/// <summary>
	/// コンボをスポーンする
	/// </summary>
	public void ComboSpown (int count)
	{
		//コンポを降らしたらスポーンする
		if (count == -1) {

			for (int i = 0; i < _comboContainers.Count; i++) {
				_comboContainers [i].ComboAnimation (-1);
			}
			
			index = 0;
			return;
		} 
		
		//コンボが増えない場合はスルー
		if (count < 2)
			return;
		
		GameComboContainer container = Container;
		container.transform.localPosition += CREATE_OFFSET_X [currentIdx];
		// With count 5, this subtracts 0.5 from local z.
		container.transform.localPosition = new Vector3(container.transform.localPosition.x,
				                                                container.transform.localPosition.y,
				                                                container.transform.localPosition.z - (count * 0.1f));
		// The offset table has one entry, so currentIdx always stays 0.
		currentIdx = (currentIdx + 1) % CREATE_OFFSET_X.Length;

		
		StartCoroutine (start_animation (container, count));
		StartCoroutine (start_hide_animation (_comboContainers [prevIndex]));
	}

	private IEnumerator start_animation (GameComboContainer comboContainer, int count)
	{
		yield return null;
		comboContainer.ComboAnimation (count);
	}

	private IEnumerator start_hide_animation (GameComboContainer comboContainer)
	{
		yield return null;
		comboContainer.Hide ();
	}

	public void HideAll ()
	{
		foreach (GameComboContainer conteiner in _comboContainers) {
			if (conteiner != null) {
				conteiner.Hide ();
			}
		}
	}
	
	/// <summary>
	/// The list is set to null afterwards, so RemoveNull does nothing from then on.
	/// </summary>
	private void OnDestroy ()
	{
		if(_comboContainers == null) {
			return;
		}
		foreach (GameComboContainer conteiner in _comboContainers) {
			if(conteiner != null) {
				Destroy(conteiner.gameObject);
			}
		}
		_comboContainers.Clear();
		_comboContainers = null;
	}
}
