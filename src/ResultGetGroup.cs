/*
 * Drives a result screen in two coroutine phases started by a caller. StartLoveAnimation slides in
 * a row of four love cells built from the lists given to SetHimeStatus, then plays each cell's
 * animation in turn. StartCrystalAnimation slides the love row out and retitles the flag. It then
 * lays the quest's reward entries into pages of up to eight cells, sliding each page in, flashing
 * its cells and opening an info screen for new entries. It finishes on the last page, and
 * OnNextPage, OnPrePage and UpdatePageBtn share currentPage, pages and isChangingPage for page
 * flipping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ResultGetGroup : MonoBehaviour
{
	/// <summary>
	/// Duration in seconds of each slide tween; the coroutines wait this same time so the next step
	/// starts once a slide has finished.
	/// </summary>
	private const float	SLIDE_TIME	= 0.4f;

	public GameObject	_loveCellPrefab;
	public GameObject	_crystalCellPrefab;

	[SerializeField] private UISprite			_flagSprite;
	[SerializeField] private UIAnchor			_flagAnchor;
	[SerializeField] private UILabel			_flagLabel;
	
	[SerializeField] private UIAnchor			_loveAnchor;
	/// <summary>
	/// Set by SetHimeStatus; must be assigned before StartLoveAnimation runs, which reads Count on
	/// both lists.
	/// </summary>
	private List<IUserHimeStatus>				currents;
	private List<IUserHimeStatus>				prevs;
	private List<ResultLoveCell>				_loveCells;
	
	[SerializeField] private UIAnchor			_crystalAnchor;
	private List<ResultCrystalCell>				_crystalCells;

	[SerializeField] private GameObject 		goNextPageBtn;
	[SerializeField] private GameObject 		goPrePageBtn;
	/// <summary>
	/// Index into pages of the page now shown; set to pageCount - 1 when StartCrystalAnimation
	/// ends.
	/// </summary>
	private int 							  	currentPage;

	private List <GameObject>				pages;
	/// <summary>
	/// True while a page slide runs, so OnNextPage and OnPrePage ignore taps until the incoming
	/// page's tween completes.
	/// </summary>
	private bool							isChangingPage;

	/// <summary>
	/// Parks both content anchors one relativeOffset unit to the right and the flag half a unit to
	/// the left, so the later tweens to Vector2.zero slide them into place.
	/// </summary>
	private void Start()
	{
		(this._loveAnchor as UIAnchor).relativeOffset		= new Vector2( 1.0f, 0.0f );
		(this._crystalAnchor as UIAnchor).relativeOffset	= new Vector2( 1.0f, 0.0f );
		this._flagAnchor.relativeOffset= new Vector2(-0.5f, 0.0f );
	}


	private void		Update()
	{
	}


	public	IEnumerator	StartLoveAnimation()
	{
		this._flagLabel.text	= Localize.Get( "result_flag_title_love" );

		// ステータス
		this._loveCells	= new List<ResultLoveCell>();
		for ( int i = 0; i < 4; i++ ) {
			GameObject	go;

			go	= GameObject.Instantiate( this._loveCellPrefab ) as GameObject;
			go.transform.parent			= this._loveAnchor.transform;
			// Spaces the four cells 136 units apart, centred on zero: i = 0 gives -204 and i = 3
			// gives 204.
			go.transform.localPosition	= new Vector3( 136.0f * (i - 1.5f), 0.0f, 0.0f );
			go.transform.localScale		= Vector3.one;
			var	cell	= go.GetComponent<ResultLoveCell>();
			// Slots past the end of either list get null, which makes that cell remove its labels
			// and skip its animation.
			cell.SetStatus( ( i < this.currents.Count )? this.currents[i]: null, ( i < this.prevs.Count )? this.prevs[i]: null );
			this._loveCells.Add( cell );
		}

		HOTween.To( this._loveAnchor,	ResultGetGroup.SLIDE_TIME,	new TweenParms().Ease(EaseType.EaseInOutCirc).Prop("relativeOffset", Vector2.zero) );
		// The flag starts 0.2 s later and lasts 0.2 s, so it settles at the same moment as the 0.4
		// s anchor slide awaited below.
		HOTween.To( this._flagAnchor,	0.2f,	new TweenParms().Ease(EaseType.EaseInOutCirc).Delay(0.2f).Prop("relativeOffset", Vector2.zero) );
		yield return new WaitForSeconds( ResultGetGroup.SLIDE_TIME );

		foreach( var cell in this._loveCells ) {
			// Cells animate one after another, so a cell that opens a love talk screen holds back
			// the rest until that screen closes.
			yield return StartCoroutine( cell.StartAnimation() );
		}
		yield return	0;
	}
	public	IEnumerator	StartCrystalAnimation()
	{
		var	himes	= DataManager.GetQuestResultStatus().rewardHime;
		Debug.Log( "Debug HimeCount:" +( himes.Count ));
		int	onePageMaxCount= 8;
		int	columnCount = 4;
		// Example: 10 reward entries give ceil(10 / 8) = 2 pages; zero entries give zero pages,
		// and the page loop is skipped.
		int	pageCount	= Mathf.CeilToInt( ( 1.0f * himes.Count ) / onePageMaxCount );

		this._crystalCells = new List<ResultCrystalCell>();
		// The list is reused across calls, so pages only ever indexes the pages built in this run.
		if (this.pages == null)
			this.pages = new List<GameObject>();
		else
			this.pages.Clear();


		if( this._loveAnchor != null ) {
			HOTween.To( this._loveAnchor, ResultGetGroup.SLIDE_TIME, new TweenParms().Ease(EaseType.EaseInOutCirc).Prop("relativeOffset", new Vector2( -1.0f, 0.0f )) );
		}

		var	seq	= new Sequence();
		// The sequence slides the flag out, swaps its text while it is hidden, then slides it
		// back, taking 0.4 s in all.
		seq.Append( HOTween.To( this._flagAnchor, 0.2f, new TweenParms().Ease(EaseType.EaseInOutCirc).Prop("relativeOffset", new Vector2( -0.5f, 0.0f )) ) );
		seq.AppendCallback( () => {
						this._flagLabel.text = Localize.Get( "result_flag_title_save_hime" );
					} );
		seq.Append( HOTween.To( this._flagAnchor, 0.2f, new TweenParms().Ease(EaseType.EaseInOutCirc).Prop("relativeOffset", new Vector2( 0.0f, 0.0f )) ) );
		seq.Play();
		yield return new WaitForSeconds( ResultGetGroup.SLIDE_TIME );
		yield return new WaitForSeconds( 0.5f );

		for( int pageIndex = 0; pageIndex < pageCount; pageIndex ++ ){
			GameObject pageObj = new GameObject();
			pageObj.name = "page_" + pageIndex;
			pageObj.transform.parent = this._crystalAnchor.transform;
			pageObj.transform.localScale = Vector3.one;
			pageObj.transform.localEulerAngles = Vector3.zero;
			// Each page is built off to the right at x = 640 and slid to x = 0 below.
			pageObj.transform.localPosition =  new Vector3( 640.0f, 0.0f, 0.0f );
			this.pages.Add( pageObj );

			// Every page holds eight entries except the last, which holds the remainder, or eight
			// when the count divides evenly: 10 entries give 8, then 2.
			int pageDataCount  = (pageIndex == pageCount - 1 ) ? (( himes.Count % onePageMaxCount == 0 ) ? onePageMaxCount: himes.Count % onePageMaxCount) : onePageMaxCount;
			Debug.Log("pangeIndex = " + pageIndex + " | pageDataCount = " + pageDataCount);
			int lastcolumnCount = pageDataCount % columnCount;
			if ( lastcolumnCount == 0 ) lastcolumnCount = columnCount;

			for( int i = 0; i < pageDataCount; i ++ ){
				int currDataIndex = (pageIndex * onePageMaxCount) + i;

				GameObject	go = GameObject.Instantiate( this._crystalCellPrefab ) as GameObject;
				go.transform.parent = pageObj.transform;
				// Four columns 136 apart as in the love row, with rows stepping down 136 from y =
				// 60: i = 5 lands in column 1, row 1, at (-68, -76).
				go.transform.localPosition = new Vector3( 136.0f * (i % columnCount - 1.5f), 60.0f - 136.0f * (i / columnCount), 0.0f);
				go.transform.localScale = Vector3.one;
				var cell = go.GetComponent<ResultCrystalCell>();
				IUserHimeStatus status = null;
				bool isNew = false;
				GameDefine.ItemVisualType type = GameDefine.ItemVisualType.NONE;
				if( himes != null && himes.Count > currDataIndex){
					status = himes[currDataIndex].hime;
					type = himes[currDataIndex].visual;
					isNew = himes[currDataIndex].isNew;
				}
				// Cells with no reward entry get NONE and a null status, and the flash pass below
				// skips them.
				cell.SetCrystalData(type, status, isNew);
				this._crystalCells.Add(cell);
			}
			HOTween.To( pageObj.transform, ResultGetGroup.SLIDE_TIME, new TweenParms()
				.Prop( "localPosition", new Vector3( 0f, 0f, 0.0f) )
				.Ease(EaseType.EaseInOutSine)
				.OnComplete(delegate() {
				}));

			HOTween.To( this._crystalAnchor, ResultGetGroup.SLIDE_TIME, new TweenParms().Ease(EaseType.EaseInOutCirc).Prop("relativeOffset", new Vector2( 0.0f, 0.0f )) );
			yield return new WaitForSeconds( ResultGetGroup.SLIDE_TIME );

			yield return new WaitForSeconds( 0.5f );

			for( int i = 0; i < pageDataCount; i ++ ){
				int currDataIndex = (pageIndex * onePageMaxCount) + i;
				// Cells are appended in data order across all pages, so the flat data index also
				// addresses the cell list.
				var cell = this._crystalCells[currDataIndex];
				if ( cell.HimeStatus != null )
				{
					yield return new WaitForSeconds( 0.3f );
					StartCoroutine(cell.FlashAnimation());
					if( cell.IsNew ){
						HomeSceneManager	manager;
						manager	= NGUITools.FindInParents<HomeSceneManager>( gameObject );
						HimeWork w = new HimeWork(cell.HimeStatus);
						yield return new WaitForSeconds( 0.5f );
						// The fade panel's first callback switches the manager to the info screen,
						// with RESULT as the state to return to.
						CommonFadePanel.Create( manager.gameObject, -200.0f, 0.3f, 0.7f,
							() => {
								manager.SwitchHimeInformationGet( w, HomeSceneManager.DisplayState.RESULT, 0.8f );
							},
							() => {}
						);
						// Waits for the info screen to open and turns the dummy hit area off while
						// it is shown, then turns it back on once the manager leaves HIME_INFO.
						while( manager.currentState != HomeSceneManager.DisplayState.HIME_INFO ) { yield return 0; }
						ScreenManager.SetUIDammyHitArea( false );
						// Clears the flash on this cell and on every earlier cell, including those
						// on earlier pages.
						for( int ii = currDataIndex; ii >=0 ; ii -- ) _crystalCells[ii].RemoveFlash();
						while( manager.currentState == HomeSceneManager.DisplayState.HIME_INFO ) { yield return 0; }
						ScreenManager.SetUIDammyHitArea( true );
					}
				}
			}
			// Every page except the last slides out to x = -640 before the next one slides in; the
			// last page stays on screen.
			if ( ! (pageIndex == pageCount - 1) ) {
				HOTween.To( pageObj.transform, ResultGetGroup.SLIDE_TIME, new TweenParms()
					.Prop( "localPosition", new Vector3( -640.0f, 0f, 0.0f) )
					.Ease(EaseType.EaseInOutSine)
					.OnComplete(delegate() {
					}) );

			}
			
		}

		if( pageCount > 0 ) yield return new WaitForSeconds( 0.5f );
		goNextPageBtn.SetActive( false );
		// Browsing starts on the last page, so only the previous-page button can apply, and only
		// when there is more than one page.
		goPrePageBtn.SetActive( (pageCount > 1 ) );
		this.currentPage = pageCount - 1;
		for( int ii = 0; ii < _crystalCells.Count ; ii ++ ) _crystalCells[ii].RemoveFlash();

		// Waits one frame after removing the flashes before enabling taps on the cells.
		yield return null;
		for( int ii = 0; ii < _crystalCells.Count ; ii ++ ) _crystalCells[ii].SetClickAction();

		// The love row is not needed once the rewards are shown, so its anchor object is destroyed
		// and its cell list dropped.
		if( this._loveAnchor != null ) {
			GameObject.Destroy( this._loveAnchor.gameObject );
			if ( this._loveCells != null ) {
				this._loveCells.Clear();
				this._loveCells = null;
			}
		}
	}
	
	private void SwitchHimeInfoDivide( HomeSceneManager manager, HimeWork w )
	{
		manager.SwitchHimeInformationGet( w, HomeSceneManager.DisplayState.GACHA_TOP, 0.8f );
	}


	public void SetHimeStatus( List<IUserHimeStatus> currents, List<IUserHimeStatus> prevs )
	{
		this.currents	= currents;
		this.prevs		= prevs;
	}

	private void OnNextPage(){
		// Taps are ignored on the last page or mid-slide before the isChangingPage flag is
		// claimed.
		if( this.currentPage == this.pages.Count - 1 ) return;
		if( this.isChangingPage ) return;
		this.isChangingPage = true;
		GameObject currPageObj = pages[this.currentPage];
		GameObject nextPageObj = pages[this.currentPage + 1];
		// Moves the incoming page to the right edge wherever it was left, so it always slides in
		// from the right.
		nextPageObj.transform.localPosition = new Vector3( 640.0f, 0.0f, 0.0f);

		HOTween.To( currPageObj.transform, ResultGetGroup.SLIDE_TIME, new TweenParms()
			.Prop( "localPosition", new Vector3( -640.0f, 0f, 0.0f) )
			.Ease(EaseType.EaseInOutSine)
			.OnComplete(delegate() {}) );
		HOTween.To( nextPageObj.transform, ResultGetGroup.SLIDE_TIME, new TweenParms()
			.Prop( "localPosition", new Vector3( 0f, 0f, 0.0f) )
			.Ease(EaseType.EaseInOutSine)
			.OnComplete(delegate() {
				// currentPage only advances when the incoming slide completes, so UpdatePageBtn
				// sees the new page.
				this.currentPage = this.currentPage + 1;
				this.UpdatePageBtn();
				this.isChangingPage = false;
		}));

	}

	private void OnPrePage(){
		if( this.currentPage == 0) return;
		if( this.isChangingPage ) return;
		this.isChangingPage = true;
		GameObject currPageObj = pages[this.currentPage];
		GameObject prePageObj = pages[this.currentPage - 1];
		prePageObj.transform.localPosition = new Vector3( -640.0f, 0.0f, 0.0f);

		HOTween.To( currPageObj.transform, ResultGetGroup.SLIDE_TIME, new TweenParms()
			.Prop( "localPosition", new Vector3( 640.0f, 0f, 0.0f) )
			.Ease(EaseType.EaseInOutSine)
			.OnComplete(delegate() {
				currPageObj.transform.localPosition = new Vector3( -640.0f, 0f, 0.0f);
		}));
		HOTween.To( prePageObj.transform, ResultGetGroup.SLIDE_TIME, new TweenParms()
			.Prop( "localPosition", new Vector3( 0f, 0f, 0.0f) )
			.Ease(EaseType.EaseInOutSine)
			.OnComplete(delegate() {
				this.currentPage = this.currentPage - 1;
				this.UpdatePageBtn();
				this.isChangingPage = false;
		}));
	}

	void UpdatePageBtn(){
		if( this.pages == null || this.pages.Count <= 1 ){
			this.goPrePageBtn.SetActive( false );
			this.goPrePageBtn.SetActive( false );
		}else{
			// With several pages, each button is shown only when a page exists in its direction.
			if( this.currentPage == 0 ){
				this.goPrePageBtn.SetActive( false );
			}else{
				this.goPrePageBtn.SetActive( true );
			}

			if( this.currentPage == this.pages.Count - 1 ){
				this.goNextPageBtn.SetActive( false );
			}else{
				this.goNextPageBtn.SetActive( true );
			}
		}
	}
}
