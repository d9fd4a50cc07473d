using UnityEngine;

namespace NovelSystem
{
	//命令タイプ
	public enum CommandType
	{
		/// <summary>
		/// NONE is 0, the default value, and UNDEFINED is kept separate from it. Later members take
		/// implicit values, so inserting one shifts every number after it.
		/// </summary>
		NONE = 0,	//無効
		UNDEFINED,	//定義されてない命令
		FILE, //読み込むファイル変更
		ANIMATION, //アニメーションコマンド
		IMAGE, //画像表示
		WINDOW_OPEN, //Window表示
		WINDOW_CLOSE, //Window非表示
		SPRITE, //スプライトの表示(立ち絵)
		SPRITE_ANIM, //スプライトのアニメーション
		SPRITE_ANIMS, //スプライトの複数のアニメーション.
		CRYSTAL, //水晶
		WHITE_OUT, //画面のホワイトアウト.
		BLACK_OUT, //画面のブラックアウト.
		SPRITE_COLOR, //立ち絵のパネル色の変更.
		WAIT, //ウェイト
		BACKGROUND, //背景の表示
		CLICK, //クリック
		CLICK_NEWLINE, //行も改行を待って、表示をリセットする.
		BR, //改行
		COLOR, //文字の表示色を変える.
		TEXT_SIZE, //文字の表示サイズを変える.
		SELECT, //選択肢
		GOTO, //ジャンプ
		LABEL, //ラベル
		NAME, //話者名セット
		TEXT, //テキスト表示
		REACTION, //アイコン立ち絵リアクション
		HIME_IMAGE, //咥える少女をいい感じに表現
		HIME_VOICE, //少女のボイス再生
		BGM, //BGM再生
		VOICE, //汎用的のボイスコマンド
		LOAD, //画像Loadだけ
		END, //終了命令
	}

	//完了ハンドラ
	public delegate void CompleteAction(bool isSuccess);
}
