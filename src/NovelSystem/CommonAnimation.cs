/*
 * Plays one named tween animation, built with HOTween, on the GameObject this component sits on,
 * for a novel or visual-novel scene. The caller sets the name, duration, base position and
 * optional string arguments through InitParameter before Unity runs Start. Start derives the
 * right, left and centre slots from that position and lets CreateAnimation pick branches by name.
 * Each branch's helper stores its Sequence in _sequence, and Start plays the one left there.
 * Complete later jumps that sequence to its end when the player skips ahead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace NovelSystem{
	public class CommonAnimation : MonoBehaviour {
		
		// シークエンス
		private Sequence _sequence;
		// アニメーション種別
		private string _animationName;

		// アニメーション時間
		private float _time;
		// 初期座標
		private Vector2 _initPos;

		/// <summary>
		/// Character slots built in Start from _initPos: _posR uses +|x|, _posL uses -|x|, _posC
		/// uses x = 0, and all keep y. For example, _initPos (-300, -50) gives R (300, -50), L
		/// (-300, -50) and C (0, -50).
		/// </summary>
		private Vector2 _posR; 
		private Vector2 _posL;
		private Vector2 _posC; 


		/// <summary>
		/// Raw string arguments read by tryParseOption and the gakuburu branch; may be null.
		/// </summary>
		private List<string> _options;

		// アニメーション初期化
		public void InitParameter(string animationName, float time,Vector2 pos , List<string> options = null){
			// Only stores values; nothing is built here. It has to run before Start, because Start
			// reads _initPos and CreateAnimation calls Equals on _animationName, which throws if
			// the name was never set.
			_initPos = pos;	
			_animationName = animationName;
			_time = time;
			_options = options;
		}
		
		// Use this for initialization
		void Start () {
			_posR = new Vector2 (Math.Abs(_initPos.x), _initPos.y); 
			_posL = new Vector2 (Math.Abs(_initPos.x) * -1, _initPos.y);
			_posC = new Vector2 (0f, _initPos.y);
			
			// The name is matched against every branch in turn, not with else-if. A name that
			// matches two branches runs both, and the later one's sequence stays in _sequence. For
			// example, "onpu" reaches niconico and then hatena.
			CreateAnimation ();
			// A name that matches no branch leaves _sequence null, so nothing plays.
			if (_sequence != null) {
				_sequence.Play ();
			}
		}
		
		private void CreateAnimation(){
			Transform tf = this.transform;
			// Unity's GetComponentInChildren checks this object first and then its children. Only
			// the colour and fade branches use this widget.
			UIWidget uw = this.GetComponentInChildren<UIWidget>();
			
			// テクスチャの表示
			if (_animationName.Equals ("showTex")) {
				// TransparentChange tints the widget to (1,1,1) while fading alpha to the target,
				// so showTex ends fully opaque white-tinted.
				TransparentChange (uw, 1f, _time , 1f);
			}
			// テクスチャの非表示
			if (_animationName.Equals ("hideTex")) {
				TransparentChange (uw, 0f, _time , 1f);
			}
			// 右にswipeout
			if (_animationName.Equals ("slideOutRight")) {
				slideTo (tf, 1000f, _time);
			}
			// 左にswipeout
			if (_animationName.Equals ("slideOutLeft")) {
				slideTo (tf, -1000f, _time);
			}
			// 右にswipein
			if (_animationName.Equals ("slideInRight")) {
				// Jumps off-screen to x = 1000 first, then slides in to the positive slot x;
				// slideTo keeps y and z as they are now.
				tf.localPosition = new Vector3 (1000f,tf.localPosition.y,tf.localPosition.z);
				slideTo (tf, Math.Abs(_initPos.x), _time);
			}
			// 左にswipein
			if (_animationName.Equals ("slideInLeft")) {
				tf.localPosition = new Vector3 (-1000f,tf.localPosition.y,tf.localPosition.z);
				slideTo (tf, Math.Abs(_initPos.x) * -1, _time);
			}
			// tweenでセンターに戻す
			if (_animationName.Equals ("slideToCenter")) {
				slideTo (tf, 0f, _time);
			}
			// 暗転
			if (_animationName.Equals ("darkChange")) {
				// Sets z to 1 before the grey tint. returnColor below puts z back to 0.
				tf.localPosition = new Vector3 (tf.localPosition.x,tf.localPosition.y,1f);
				darkChange (uw, _time);
			}
			// 暗転解除
			if (_animationName.Equals ("returnColor")) {
				tf.localPosition = new Vector3 (tf.localPosition.x,tf.localPosition.y,0f);
				initRGBA (uw, _time);
			}	
			// ぴょん
			if (_animationName.Equals ("smallJump")) {
				jump (tf, 50f , 0.14f);
			}
			// カスタマイズ可能なジャンプ
			if (_animationName.Equals ("jump")) {
				// The height comes from option 0 and defaults to 100 when there are no options.
				// Each leg of the jump takes 0.18 s.
				float heigth = tryParseOption (0, 100f);
				jump (tf, heigth, 0.18f);
			}	
			// ぺこ
			if (_animationName.Equals ("bow")) {
				bow (tf, 20, 0.6f);
			}	
			// ぴょんぴょん
			if (_animationName.Equals ("pyonpyon")) {
				smallJumpX2 (tf);
			}	
			// 右に歩いて退場
			if (_animationName.Equals ("walkOutRight")) {
				// Forces a positive x scale so the sprite faces its default way. The _Reversed
				// variants below set x scale to -1 instead.
				tf.localScale = new Vector3 (1f, 1f, 1f);
				walkTo (tf, 550f);
			}	
			// 左に歩いて退場
			if (_animationName.Equals ("walkOutLeft")) {
				tf.localScale = new Vector3 (1f, 1f, 1f);
				walkTo (tf, -550f);
			}
			// 右から歩いて入場
			if (_animationName.Equals ("walkInRight")) {
				tf.localScale = new Vector3 (1f, 1f, 1f);
				tf.localPosition = new Vector3 (1000f,tf.localPosition.y,tf.localPosition.z);
				walkTo (tf, Math.Abs(_initPos.x));
			}	
			// 左から歩いて入場
			if (_animationName.Equals ("walkInLeft")) {
				tf.localScale = new Vector3 (1f, 1f, 1f);
				tf.localPosition = new Vector3 (-1000f,tf.localPosition.y,tf.localPosition.z);
				walkTo (tf, Math.Abs(_initPos.x) * -1 );
			}
			
			// 右に歩いて退場
			if (_animationName.Equals ("walkOutRight_Reversed")) {
				// Same walk as the branch above, but mirrored through a -1 x scale.
				tf.localScale = new Vector3 (-1f , 1f , 1f);
				walkTo (tf, 550f);
			}	
			// 左に歩いて退場
			if (_animationName.Equals ("walkOutLeft_Reversed")) {
				tf.localScale = new Vector3 (-1f , 1f , 1f);
				walkTo (tf, -550f);
			}
			// 右から歩いて入場
			if (_animationName.Equals ("walkInRight_Reversed")) {
				tf.localScale = new Vector3 (-1f , 1f , 1f);
				tf.localPosition = new Vector3 (1000f,tf.localPosition.y,tf.localPosition.z);
				walkTo (tf, Math.Abs(_initPos.x));
			}	
			// 左から歩いて入場
			if (_animationName.Equals ("walkInLeft_Reversed")) {
				tf.localScale = new Vector3 (-1f , 1f , 1f);
				tf.localPosition = new Vector3 (-1000f,tf.localPosition.y,tf.localPosition.z);
				walkTo (tf, Math.Abs(_initPos.x) * -1 );
			}if (_animationName.Equals ("walk")) {
				walk (tf, 3 );
			}	
			// 右にびくっとなる
			if (_animationName.Equals ("spookToRight")) {
				spookTo (tf,30f);
			}
			// 左にびっくりして動く
			if (_animationName.Equals ("spookToLeft")) {
				spookTo (tf,-30f);
			}	
			// 1.3倍
			if (_animationName.Equals ("big")) {
				changeScale (tf, 1.3f, _time);
			}
			// 0.7倍
			if (_animationName.Equals ("small")) {
				changeScale (tf, 0.7f, _time);
			}	
			// 元に戻す
			if (_animationName.Equals ("returnScale")) {
				changeScale (tf, 1f, _time);
			}
			if (_animationName.Equals ("returnRotation")) {
				changeRotation (tf, new Vector3 (0, 0, 0), _time);
			}
			// カスタマイズ可能なフェードアウト
			if (_animationName.Equals("fadeOut")){
				// Option 0 replaces the duration for this fade and for the fadeIn and blackFadeOut
				// branches. Without options the InitParameter time is kept.
				_time = tryParseOption(0,_time);
				TransparentChange (uw, 0f, _time , 1f);
			}
			// カスタマイズ可能なフェードイン
			if (_animationName.Equals("fadeIn")){
				_time = tryParseOption(0,_time);
				TransparentChange (uw, 1f, _time , 1f);
			}
			// カスタマイズ可能な高さへ
			if (_animationName.Equals("changeHeight")){
				// Moves to an absolute y from option 0 (default 20) and sets z to 0. Because
				// changePosition appends, this tween follows any sequence already set earlier in
				// this call.
				float height = tryParseOption(0,20);
				changePosition(tf,new Vector3(tf.localPosition.x,height,0f),_time);
			}
			// ごごごー
			if (_animationName.Equals ("gogogoIn")) {
				// Starts from y = -1000 and rises to the base y over 2 s while shaking sideways.
				tf.localPosition = new Vector3 (tf.localPosition.x , -1000 , tf.localPosition.z);
				gogogoIn(tf,_initPos.y);
			}
			
			if (_animationName.Equals ("gogogoOut")) {
				gogogoOut(tf,-1000);
			}
			
			if (_animationName.Equals ("setTitlePosition")) {
				// Duration 0, so the object snaps to the fixed title spot once the sequence plays.
				setPosition(tf,0f,-38f,-120f);
			}
			// おんぷ
			if (_animationName.Equals ("onpu")) {
				niconico (tf);
			}
			// あせ
			if (_animationName.Equals ("ase")) {
				ase (tf);
			}
			// 通常リアクション
			if (_animationName.Equals ("oko") || _animationName.Equals ("!") || _animationName.Equals ("hare") || _animationName.Equals ("heart") || _animationName.Equals ("kira")) {
				// nomalReaction returns a new sequence without storing it, so it is assigned here
				// to be played.
				_sequence = nomalReaction (tf);
			}
			
			// たれ目
			if (_animationName.Equals ("tere") ) {
				tere (tf);
			}
			// 超たれ目
			if (_animationName.Equals ("moya") ) {
				tere (tf);
			}
			// ぴか
			if (_animationName.Equals ("pika") ) {
				pika (tf);
			}
			// ?
			if (_animationName.Equals ("?") || _animationName.Equals("onpu")) {
				hatena (tf);
			}
			// ダメージ
			if (_animationName.Equals ("damege") ) {
				vibration (tf);
			}
			
			// テクスチャの表示
			if (_animationName.Equals ("shortFadeIn")) {
				TransparentChange (uw, 1f, _time, 1f);
			}
			// テクスチャの非表示
			if (_animationName.Equals ("shortFadeOut")) {
				TransparentChange (uw, 0f, _time, 1f);
			}
			
			// 真っ暗表示
			if (_animationName.Equals ("blackFadeOut")) {
				_time = tryParseOption (0, _time);
				// Colour argument 0 tints rgb to black while alpha also goes to 0.
				TransparentChange (uw, 0f, _time, 0);
			}
			
			// 右居表示
			if (_animationName.Equals ("setCharactorR")) {
				// Resets scale and snaps instantly to the right slot; the _Reversed versions
				// differ only in the -1 x scale.
				tf.localScale = new Vector3 (1f,1f,1f);
				setPosition(tf , _posR.x ,_posR.y ,0f );
			}
			// 左居表示
			if (_animationName.Equals ("setCharactorL")) {				
				tf.localScale = new Vector3 (1f,1f,1f);
				setPosition(tf , _posL.x ,_posL.y ,0f );
			}
			// 真ん中表示
			if (_animationName.Equals ("setCharactorC")) {
				tf.localScale = new Vector3 (1f,1f,1f);
				setPosition(tf , _posC.x ,_posC.y ,0f );
			}
			
			// 右居表示
			if (_animationName.Equals ("setCharactorR_Reversed")) {
				tf.localScale = new Vector3 (-1f,1f,1f);
				setPosition(tf , _posR.x ,_posR.y ,0f );
			}
			// 左居表示
			if (_animationName.Equals ("setCharactorL_Reversed")) {				
				tf.localScale = new Vector3 (-1f,1f,1f);
				setPosition(tf , _posL.x ,_posL.y ,0f );
			}
			// 真ん中表示
			if (_animationName.Equals ("setCharactorC_Reversed")) {
					tf.localScale = new Vector3 (-1f,1f,1f);
					setPosition(tf , _posC.x ,_posC.y ,0f );
			}
			
			// 振り向く
			if (_animationName.Equals ("turnAround")) {
				turnAround(tf);
			}
			// くりんくりん
			if (_animationName.Equals ("kashigeRight")) {
				kashige (tf,true);
			}	
			// くりんくりん
			if (_animationName.Equals ("kashigeLeft")) {
				kashige (tf,false);
			}
			// ガクブル
			if (_animationName.Equals ("gakuburu")) {
				// Defaults: 8 units of horizontal shake, no vertical shake, 3 cycles.
				float moveDiffX = 8;
				float moveDiffY = 0;
				int loops = 3;
				
				// Options are read only when exactly three are given. float.TryParse and
				// int.TryParse write 0 on bad text, so a non-numeric entry turns that value into
				// 0, not the default.
				if(_options != null && _options.Count == 3){
					float.TryParse(_options [0], out moveDiffX);
					float.TryParse(_options [1], out moveDiffY);
					int.TryParse(_options [2], out loops);
				}
				gakuburu(tf , moveDiffX , moveDiffY , loops);
			}
			// わくわく
			if (_animationName.Equals ("wakuwaku")) {
				wakuwaku (tf);
			}

		}

		// プレイ中に次に操作があった際にスキップの動作で呼ばれます。
		public void Complete(){
			// For the walk and gogogo sequences, this also triggers their OnComplete, which
			// finishes the separate tweens on the transform.
			if (_sequence != null) {
				_sequence.Complete ();
			}
		}
		
		// 座標を変更するアニメーション
		public Sequence setPosition(Transform tf, float x, float y, float z){
			// Duration 0: the tween jumps straight to (x, y, z) when the sequence starts.
			_sequence = new Sequence();
			_sequence = new Sequence();
			
			_sequence.Append(HOTween.To(tf, 0f, new TweenParms().
			                            Prop("localPosition", new Vector3(x,y,z)).Ease(EaseType.Linear)));
			return _sequence;
		}

		// サイズ
		public Sequence changeScale(Transform tf, float scale,float sec){
			// Scales x and y uniformly while z stays 1. For example, "big" uses 1.3 and
			// "returnScale" uses 1.
			_sequence = new Sequence();
			_sequence.Append(HOTween.To(tf, sec, new TweenParms().
			                            Prop("localScale", new Vector3(scale,scale,1))
			                            .Ease(EaseType.EaseInOutQuart)));
			return _sequence;
		}

		// 回転
		public Sequence changeRotation(Transform tf, Vector3 rotation,float sec){
			// Reuses an existing sequence so this tween queues after whatever was already appended
			// in the same CreateAnimation call.
			if (_sequence == null) {
				_sequence = new Sequence ();
			}
			_sequence.Append(HOTween.To(tf, sec, new TweenParms().
			                            Prop("rotation", rotation)
			                            .Ease(EaseType.EaseInOutQuart)));
			return _sequence;
		}

		// 座標
		public Sequence changePosition(Transform tf, Vector3 position,float sec){
			if (_sequence == null) {
				_sequence = new Sequence ();
			}
			_sequence.Append(HOTween.To(tf, sec, new TweenParms().
			                            Prop("localPosition", position)
			                            .Ease(EaseType.EaseInOutQuart)));
			return _sequence;
		}
		
		// 指定座標へ向かわせる
		public Sequence slideTo(Transform tf, float dx, float sec){
			// Only x is animated toward dx; y and z are read now, at build time, and kept.
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(tf, sec, new TweenParms().
			                            Prop ("localPosition", new Vector3 (dx, tf.localPosition.y,tf.localPosition.z)).Ease(EaseType.EaseOutCirc)));
			return _sequence;
		}
		
		// 斜めに動かす
		public Sequence slide(Transform tf, float x,float y, float sec){
			// Two PlugVector3X/Y plugins on localPosition move x and y to absolute targets in the
			// same time span.
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(tf, sec, new TweenParms().
			                            Prop("localPosition", new PlugVector3X(x ,EaseType.EaseInCirc)).
			                            Prop("localPosition", new PlugVector3Y(y ,EaseType.EaseInCirc))));
			return _sequence;
		}
		
		// 小さい頃よく飛んだあのジャンプです
		public Sequence jump(Transform tf, float dy, float sec){
			// Both legs read localPosition.y at build time. The first leg rises to y + dy, and the
			// second returns to that same stored y, so the object ends where it started.
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(tf, sec, new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y + dy ,EaseType.EaseOutCirc))));
			
			_sequence.Append(HOTween.To(tf, sec, new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y,EaseType.EaseInOutCirc))));
			return _sequence;
		}	
		
		// お辞儀する感じのジャンプです
		public Sequence bow(Transform tf, float dy, float sec){
			_sequence = new Sequence ();
			
			// The duration is split 70/30. For bow, sec 0.6 gives a 0.42 s dip of dy and a 0.18 s
			// return.
			_sequence.Append(HOTween.To(tf, sec * 0.7f , new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y - dy ,EaseType.EaseOutQuint))));
			_sequence.Append(HOTween.To(tf, sec * 0.3f , new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y,EaseType.EaseInCirc))));
			return _sequence;
		}	
		
		// 小刻みにジャンプ小さい台を２回飛んだあのジャンプです
		public Sequence smallJumpX2(Transform tf){
			// Two hops of +50, each made of a 0.12 s rise and a 0.12 s fall: 0.48 s in all, ending
			// at the starting y.
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(tf, 0.12f, new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y + 50 ,EaseType.EaseOutCirc))));
			_sequence.Append(HOTween.To(tf, 0.12f, new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y,EaseType.EaseInOutCirc))));
			
			_sequence.Append(HOTween.To(tf, 0.12f, new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y + 50 ,EaseType.EaseOutCirc))));
			_sequence.Append(HOTween.To(tf, 0.12f, new TweenParms().
			                            Prop ("localPosition", new PlugVector3Y( tf.localPosition.y,EaseType.EaseInOutCirc))));
			return _sequence;
		}	
		
		// ビクっと動く
		public Sequence spookTo(Transform tf, float dx){
			// Elastic push to x + dx over 0.42 s. It does not return, so the object stays offset
			// by dx.
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(tf, 0.42f, new TweenParms().
			                            Prop("localPosition",new PlugVector3X(tf.localPosition.x + dx , EaseType.EaseOutElastic))));
			
			return _sequence;
		}
		
		/// <summary>
		/// Tints the widget back to opaque white over sec seconds.
		/// </summary>
		public Sequence initRGBA(UIWidget uw, float sec){
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(uw, sec, new TweenParms().
			                            Prop("color", new Color(1f,1f,1f,1f))));
			return _sequence;
		}
		
		/// <summary>
		/// Tints rgb to 0.6 grey with alpha kept at 1.
		/// </summary>
		public Sequence darkChange(UIWidget uw , float sec){
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(uw, sec, new TweenParms().
			                            Prop("color", new Color(0.6f,0.6f,0.6f,1))));
			return _sequence;
		}
		
		/// <summary>
		/// Sets all three rgb channels to color and alpha to a. color 1 keeps a white tint, and
		/// color 0 fades toward black.
		/// </summary>
		public Sequence TransparentChange(UIWidget uw , float a , float sec , float color){
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(uw, sec, new TweenParms().
			                            Prop("color", new Color(color,color,color,a))));
			return _sequence;
		}
		
		/// <summary>
		/// Moves horizontally to dx in 0.96 s while bobbing 18 units up and down. Option 0 is a
		/// speed multiplier: "2" gives speed 0.5 and a 0.48 s walk. Without options the factor is
		/// 1, and "0" leaves the factor 0, so both tweens get zero length.
		/// </summary>
		public Sequence walkTo(Transform tf , float dx){
			float speed = tryParseOption (0, 1f);
			if(speed != 0){
				speed = 1f / speed;
			}
			
			// The moving tweens are started by a callback, outside the sequence, so the sequence
			// cannot finish them itself. Its OnComplete calls HOTween.Complete on the transform to
			// snap them to their ends.
			_sequence = new Sequence(new SequenceParms().OnComplete(
				(e) => {
					HOTween.Complete((Transform)e.parms[0]);
				},tf
			));
			
			// Six yoyo legs of 0.16 s match the 0.96 s horizontal move. An even count ends back at
			// the starting y.
			_sequence.AppendCallback(() => {
				HOTween.To(tf, 0.96f * speed ,new TweenParms().
				           Prop ("localPosition", new PlugVector3X(dx , EaseType.Linear)));
				
				HOTween.To(tf, 0.16f * speed, new TweenParms().
				           Prop("localPosition",new PlugVector3Y(tf.localPosition.y + 18f , EaseType.EaseInOutQuint)).Loops(6,LoopType.Yoyo));
			});
			// Keeps the sequence running as long as the walk, so Complete and OnComplete fire at
			// the right moment.
			_sequence.AppendInterval(0.96f * speed);
			return _sequence;
		}
		
		public Sequence walk(Transform tf  , int n){
			_sequence = new Sequence(new SequenceParms().OnComplete(
				(e) => {
					HOTween.Complete((Transform)e.parms[0]);
				},tf
			));
			
			// n × 2 yoyo legs of 0.16 s; the even count always brings y back to its start.
			_sequence.AppendCallback(() => {
				HOTween.To(tf, 0.16f, new TweenParms().
				           Prop("localPosition",new PlugVector3Y(tf.localPosition.y + 15f , EaseType.EaseInOutQuint)).Loops(n *2,LoopType.Yoyo));
			});
			// Interval equals the bob's total length. For example, n = 3 gives 0.96 s.
			_sequence.AppendInterval(0.16f * n * 2);
			return _sequence;
		}
		
		public Sequence gogogoIn(Transform tf, float dy){
			_sequence = new Sequence(new SequenceParms().OnComplete(
				(e) => {
					HOTween.Complete((Transform)e.parms[0]);
				},tf
			));
			
			// The 2 s rise runs together with a 5-unit sideways shake of 40 yoyo legs × 0.05 s,
			// also 2 s. The even leg count returns x to its start.
			_sequence.AppendCallback(() => {
				HOTween.To(tf, 2f ,new TweenParms().
				           Prop ("localPosition", new PlugVector3Y(dy , EaseType.Linear)));
				HOTween.To(tf, 0.05f, new TweenParms().
				           Prop("localPosition",new PlugVector3X(tf.localPosition.x + 5f , EaseType.EaseInOutQuint)).Loops(40,LoopType.Yoyo));
			});
			_sequence.AppendInterval(2);
			return _sequence;
		}
		
		public Sequence gogogoOut(Transform tf, float dy){
			_sequence = new Sequence(new SequenceParms().OnComplete(
				(e) => {
					HOTween.Complete((Transform)e.parms[0]);
				},tf
			));
			
			_sequence.AppendCallback(() => {
				// The descent lasts 3 s, but the shake stops after 40 × 0.05 = 2 s.
				HOTween.To(tf, 3f ,new TweenParms().
				           Prop ("localPosition", new PlugVector3Y(dy , EaseType.Linear)));
				HOTween.To(tf, 0.05f, new TweenParms().
				           Prop("localPosition",new PlugVector3X(tf.localPosition.x + 5f , EaseType.EaseInOutQuint)).Loops(40,LoopType.Yoyo));
			});
			_sequence.AppendInterval(3);
			return _sequence;
		}
		
		/// <summary>
		/// One pass of tilts and pauses lasts 1.025 s (3 × 0.075 + 0.2 + 0.2 + 0.4). Twenty yoyo
		/// loops play it forward and backward in turn.
		/// </summary>
		public Sequence niconico(Transform tf){
			_sequence = new Sequence(new SequenceParms().
			                         Loops(20, LoopType.Yoyo));

			_sequence.Append(HOTween.To(tf, 0.075f, new TweenParms().
			                            Prop("rotation", new Vector3(0f, 0f, 10)).Ease(EaseType.EaseInOutQuad)));
			_sequence.AppendInterval(0.2f);
			_sequence.Append(HOTween.To(tf, 0.075f, new TweenParms().
			                            Prop("rotation", new Vector3(0f, 0f, -3)).Ease(EaseType.EaseInOutQuad)));
			_sequence.AppendInterval(0.2f);
			_sequence.Append(HOTween.To(tf, 0.075f, new TweenParms().
			                            Prop("rotation", new Vector3(0f, 0f, 3)).Ease(EaseType.EaseInOutQuad)));
			_sequence.AppendInterval(0.4f);
			return _sequence;
		}
		
		public Sequence ase(Transform tf){
			_sequence = new Sequence ();

			// Puts the object 20 above the base position before building the fall. After 0.2 s it
			// drops 25 over 0.8 s, ending at base y - 5.
			tf.localPosition = new Vector3 (_initPos.x , _initPos.y + 20 , 0);
			
			_sequence.AppendInterval (0.2f);
			_sequence.Append(HOTween.To(tf, 0.8f, new TweenParms().
			                            Prop("localPosition", new PlugVector3Y(tf.localPosition.y - 25 ,EaseType.Linear))));
			
			return _sequence;
		}

		/// <summary>
		/// Scales to 1.15 over 0.6 s and back again, for 20 yoyo loops (12 s). The even count ends
		/// at the starting scale.
		/// </summary>
		public Sequence nomalReaction(Transform tf){
			Sequence seq = new Sequence(new SequenceParms().
			                            Loops(20, LoopType.Yoyo));
			seq.Append(HOTween.To(tf, 0.6f, new TweenParms().
			                      Prop("localScale", new Vector3(1.15f, 1.15f, 1f)).Ease(EaseType.EaseInOutCirc)));
			return seq;
		}

		/// <summary>
		/// Targets the absolute local position (6, 0, 0), not an offset, and swings between it and
		/// the start 20 times.
		/// </summary>
		public Sequence tere(Transform tf){
			_sequence = new Sequence(new SequenceParms().
			                         Loops(20, LoopType.Yoyo));
			_sequence.Append(HOTween.To(tf, 0.25f, new TweenParms().
			                            Prop("localPosition", new Vector3(6,0,0)).Ease(EaseType.Linear)));
			return _sequence;
		}

		/// <summary>
		/// Also an absolute target, (0, 10, 0). Each loop adds a 0.1 s pause after the move.
		/// </summary>
		public Sequence pika(Transform tf){
			_sequence = new Sequence(new SequenceParms().
			                         Loops(20, LoopType.Yoyo));
			_sequence.Append(HOTween.To(tf, 0.5f, new TweenParms().
			                            Prop("localPosition", new Vector3(0,10,0)).Ease(EaseType.EaseInOutExpo)));
			_sequence.AppendInterval(0.1f);
			return _sequence;
		}

		/// <summary>
		/// Tilts to -25° with an elastic ease after a 0.1 s delay, yoyoing 20 times.
		/// </summary>
		public Sequence hatena(Transform tf){
			_sequence = new Sequence(new SequenceParms().
			                         Loops(20, LoopType.Yoyo));
			_sequence.AppendInterval(0.1f);
			_sequence.Append(HOTween.To(tf, 0.6f, new TweenParms().
			                            Prop("rotation", new Vector3(0f, 0f, -25)).Ease(EaseType.EaseOutElastic)));
			return _sequence;
		}
		
		public Sequence vibration(Transform tf){
			_sequence = new Sequence ();
			// Reads the current scale when the sequence is built. It snaps to 90 % at once,
			// wobbles rotation +5°, -5°, 0°, then returns to that stored scale over 0.1 s.
			_sequence.Append(HOTween.To(tf, 0f, new TweenParms().
			                            Prop("localScale", new Vector3(tf.localScale.x * 0.9f, tf.localScale.y * 0.9f,1)).Ease(EaseType.EaseInOutQuart)));
			_sequence.Append(HOTween.To(tf, 0.05f, new TweenParms().
			                            Prop ("rotation", new Vector3(0f , 0f, 5)).Ease(EaseType.EaseInOutQuad)));
			_sequence.Append(HOTween.To(tf, 0.075f, new TweenParms().
			                            Prop ("rotation", new Vector3(0f , 0f, -5)).Ease(EaseType.EaseInOutQuad)));
			_sequence.Append(HOTween.To(tf, 0.05f, new TweenParms().
			                            Prop ("rotation", new Vector3(0f , 0f, 0)).Ease(EaseType.EaseInOutQuad)));
			_sequence.Append(HOTween.To(tf, 0.1f, new TweenParms().
			                            Prop("localScale", new Vector3(tf.localScale.x,tf.localScale.y,1)).Ease(EaseType.EaseInOutQuart)));
			return _sequence;
		}

		/// <summary>
		/// Both halves use the scale and position read at build time. With x scale 1, the first
		/// half goes to -0.5 while rising 20, and the second half goes to -1 while landing. Facing
		/// flips in 0.36 s.
		/// </summary>
		public Sequence turnAround(Transform tf){
			_sequence = new Sequence ();
			_sequence.Append(HOTween.To(tf, 0.18f, new TweenParms().
			                            Prop("localPosition", new Vector3(tf.localPosition.x, tf.localPosition.y + 20, tf.localPosition.z)).
			                            Prop("localScale", new Vector3(-0.5f * tf.localScale.x,tf.localScale.y,tf.localScale.z)).
			                            Ease(EaseType.EaseOutQuad)));
			_sequence.Append(HOTween.To(tf, 0.18f, new TweenParms().
			                            Prop("localPosition", new Vector3( tf.localPosition.x , tf.localPosition.y ,tf.localPosition.z)).
			                            Prop("localScale", new Vector3(-tf.localScale.x,tf.localScale.y,tf.localScale.z)).
			                            Ease(EaseType.EaseOutQuad)));
			return _sequence;
		}
		
		// くりんくりん
		private Sequence kashige(Transform tf,bool isRight){
			// Right tilts clockwise with a sign of +1, left with -1. The sign is applied to the
			// rotation and the x shift.
			_sequence = new Sequence();
			float direction = (isRight) ? 1 : -1;
			float rotationDiff = -21f * direction;
			float moveDirX = 6 * direction;
			float moveDirY = 7;
			float animTime = 0.8f;
			
			Vector3 pos = new Vector3(tf.localPosition.x + moveDirX, tf.localPosition.y + moveDirY, tf.localPosition.z);
			// The first half lifts by (±6, 7) and rotates to 3/7 of rotationDiff. The second drops
			// the 7 again and rotates to 4/7. Right, for example, goes to -9° and then -12°,
			// ending 6 units to the right at the original height.
			_sequence.Append(HOTween.To(tf, animTime * 0.5f, new TweenParms ().
										Prop("localPosition", pos).
										Prop ("rotation", new Vector3 (0f, 0f, 0.42857143f * rotationDiff)).Ease (EaseType.EaseInQuad)
			                        	)
			);
			
			_sequence.Append(HOTween.To(tf, animTime * 0.5f, new TweenParms ().
			                            Prop("localPosition", pos + new Vector3(0,-moveDirY,0)).
			                            Prop ("rotation", new Vector3 (0f, 0f, 0.5714286f * rotationDiff)).Ease (EaseType.EaseOutQuad)
			                            )
			                 );
			return _sequence;
			
		}

		
		/// <summary>
		/// Each cycle is one instant reset plus seven 0.03 s steps (0.21 s), so the default 3
		/// cycles take 0.63 s. Rotation swings by up to ±0.4°. Positions are offsets from the
		/// localPosition read at build time.
		/// </summary>
		public Sequence gakuburu(Transform tf , float moveDiffX , float moveDiffY , int loops){
			_sequence = new Sequence ();
			EaseType easeType = EaseType.EaseInOutQuad;
			float time = 0.03f;
			float rotationDiff = 0.2f;
			float moveDiffXCompile = moveDiffX;
			float moveDiffYCompile = moveDiffY;
			// When the x and y amounts are equal, each cycle's offsets get random ±1 signs per
			// axis. Otherwise the given offsets are used unchanged, as with the 8 and 0 defaults.
			bool cachedMode = moveDiffXCompile == moveDiffYCompile;
			// loopsで指定された回数分揺らします。
			for (int i = 0; i < loops ; i++) {
				
				// Random signs are generated once per loop count and then reused. Every later
				// shake with the same count, in any instance, repeats the same pattern.
				if(cachedMode){
					if(!_randomCaches.ContainsKey(loops)){
						List<Vector2> directions = GenerateRandomDirection(loops);
						_randomCaches.Add(loops,directions);
					}
					moveDiffXCompile = moveDiffX * _randomCaches[loops][i].x;
					moveDiffYCompile = moveDiffY * _randomCaches[loops][i].y;
				}
				
				TweenParms parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, 0f)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x, tf.localPosition.y, tf.localPosition.z)).Ease(easeType);
				// Duration 0 snaps back to rest at the start of each cycle, so any drift from the
				// previous cycle is cleared.
				_sequence.Append(HOTween.To(tf, 0f, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, rotationDiff)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x + moveDiffXCompile, tf.localPosition.y + moveDiffYCompile, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, rotationDiff * 2f)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x , tf.localPosition.y, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, rotationDiff)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x  - moveDiffXCompile, tf.localPosition.y - moveDiffYCompile, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, 0f)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x, tf.localPosition.y, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, -rotationDiff)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x  + moveDiffXCompile, tf.localPosition.y + moveDiffYCompile, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, -rotationDiff * 2f)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x , tf.localPosition.y, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, -rotationDiff)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x  - moveDiffXCompile, tf.localPosition.y - moveDiffYCompile, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
				
				parm = new TweenParms();
				parm.Prop ("rotation", new Vector3 (0f, 0f, 0f)).Ease (easeType);
				parm.Prop("localPosition", new Vector3(tf.localPosition.x, tf.localPosition.y, tf.localPosition.z)).Ease(easeType);
				_sequence.Append(HOTween.To(tf, time, parm));
			}
			return _sequence;
		}
		/// <summary>
		/// Returns loops vectors, each axis -1 or 1. Range(0, 2) with an int maximum never returns
		/// 2, so the index stays in the array.
		/// </summary>
		private List<Vector2> GenerateRandomDirection(int loops){
			
			List<Vector2> directions = new List<Vector2>();
			float[] vectors = {-1f , 1f};
			for (int j = 0; j < loops; j++) {
				directions.Add(new Vector2(vectors[UnityEngine.Random.Range(0,vectors.Length)],vectors[UnityEngine.Random.Range(0,vectors.Length)]));				
			}
			return directions;
		}
		/// <summary>
		/// Static, so it is shared by all instances for the app's lifetime. Nothing in this class
		/// removes entries.
		/// </summary>
		private static Dictionary<int, List<Vector2>> _randomCaches = new Dictionary<int, List<Vector2>>();
		/// <summary>
		/// Rocks the rotation to 0, +3°, 0, -3°, 0 in four 0.1 s steps. The two restart loops make
		/// it 0.8 s.
		/// </summary>
		public Sequence wakuwaku(Transform tf){
			_sequence = new Sequence ();
			EaseType easeType = EaseType.EaseInOutQuad;
			
			float time = 0.1f;
			float rotationDiff = 3f;
			
			TweenParms parm = new TweenParms();
			parm.Prop ("rotation", new Vector3 (0f, 0f, 0f)).Ease (easeType);
			_sequence.Append(HOTween.To(tf, 0f, parm));
			
			parm = new TweenParms();
			parm.Prop ("rotation", new Vector3 (0f, 0f, rotationDiff)).Ease (easeType);
			_sequence.Append(HOTween.To(tf, time, parm));
			
			parm = new TweenParms();
			parm.Prop ("rotation", new Vector3 (0f, 0f, 0)).Ease (easeType);
			_sequence.Append(HOTween.To(tf, time, parm));
			
			parm = new TweenParms();
			parm.Prop ("rotation", new Vector3 (0f, 0f,-rotationDiff)).Ease (easeType);
			_sequence.Append(HOTween.To(tf, time, parm));
			
			parm = new TweenParms();
			parm.Prop ("rotation", new Vector3 (0f, 0f, 0)).Ease (easeType);
			_sequence.Append(HOTween.To(tf, time, parm));
			
			_sequence.loops = 2;
			_sequence.loopType = LoopType.Restart;
			
			return _sequence;
		}


		// option値の取得を試みます
		private float tryParseOption(int index, float defaultValue){
			// The default is used only when _options is null. With options present,
			// _options[index] must exist or the indexer throws. Non-numeric text yields 0, because
			// TryParse writes 0 on failure.
			float output = defaultValue;
			if (_options != null) {
				 float.TryParse (_options [index], out output);
			}
			return output;
		}

	}
}
