/*
 * Builds a gallery of UI dialogs so that each one can be opened from a scrolling list. Awake fills
 * a dictionary that maps a text key to an action. When that action runs, it creates a window under
 * this object, sets its text, buttons and values, and opens it. Most entries come from
 * CreateSimpleWindow, which resolves the localized message at once and registers a one-button
 * window; the rest are written inline. Start, which Unity runs after Awake, walks that dictionary,
 * clones the template cell once per entry, hands each clone its key and action, sizes the scroll
 * range from the entry count, and then destroys the template.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Start uses dragPanel, grid and origCell directly, so all three must be assigned before the scene
/// runs.
/// </summary>
public class WindowCheckScene : MonoBehaviour
{
    /// <summary>
    /// ドラッグパネル
    /// </summary>
    public UISimpleDraggablePanel dragPanel;

    /// <summary>
    /// グリッド
    /// </summary>
    public UIGrid grid;
    
    /// <summary>
    /// オリジナルのセル
    /// </summary>
    public WindowCheckCell origCell;
    
    /// <summary>
    /// ウィンドウリスト
    /// </summary>
    private Dictionary<string, System.Action> _windowList;
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        //データの初期化.
        _windowList = new Dictionary<string, System.Action>();

        //ウィンドウを手動で追加していく.ここいれておくと便利な場合にはここに入れる
        //強制アプリバージョンアップ.
        CreateSimpleWindow("APP_FORCE_UPDATE");

        //分納のガチャで失敗してます
        CreateSimpleWindow("API_GACHA_ALREADY");

        //新規ゲーム開始.
        CreateSimpleWindow("TITLE_NEWGAME_START");

        //別のアカウントでログイン.
        CreateSimpleWindow("TITLE_CONTINUEGAME_START");

        //アカウントを変更してアプリを再起動.
        CreateSimpleWindow("TITLE_CONTINUEGAME_NEW_START");

        //アプリを再起動してください.
        CreateSimpleWindow("API_ERROR_CODE_GO_TITLE_RE_START");

        //アプリを再起動してください(リバースあり).
        CreateSimpleWindow("API_ERROR_CODE_10");

        //別のアカウントでロックインしています.
        CreateSimpleWindow("NEWGAME_CONNECT_OTHER_USER");

        //別のアカウントを引き継ぎ中.
        CreateSimpleWindow("CONNECT_OTHER_USER");

        //別のアカウントに引き継ぎ中.
        CreateSimpleWindow("CONNECT_OTHER_NEW_USER");

        //違うユーザデータに引き継がれました.
        CreateSimpleWindow("CONNECT_NEW_USER");

        //違うユーザーデータに引き継がれました(簡易版).
        CreateSimpleWindow("CONNECT_NEW_USER_SIMPLE");

        //リトライ.
        CreateSimpleWindow("CONNECT_RETRY_LOGIN");

        //ログインエラーと表示する窓.
        CreateSimpleWindow("CONNECT_LOGIN_ERROR");

        //通信に失敗しましたリトライか申し込むか.
        CreateSimpleWindow("API_RETRY_MSG");

        //メンテナンス中です.
        CreateSimpleWindow("API_MAINTENANCE");

        //購入処理に失敗しています.
        CreateSimpleWindow("shop_in_app_purchase_recover_dialog");
        
        //クエストを諦めますか.
        CreateSimpleWindow("game_retire_confirm");
        
        //続行するとやっぱりクエストやめられませんが大丈夫ですか.
        CreateSimpleWindow("game_continue_re_confirm");


        //クエストを続行しますか
        _windowList.Add (
            "game_continue_confirm",
            ()=>{
                // Each run of this action creates a new ConfirmWindowItemCount against this
                // component's gameObject. The main text is formatted with QUEST_CONTINUE_COST,
                // while Count and Item are fixed literals.
                ConfirmWindowItemCount cw = CommonWindowBase.Create<ConfirmWindowItemCount>( gameObject );
                cw.MainText = GameDefine.GetLocalString("game_continue_confirm" , GameDefine.QUEST_CONTINUE_COST );
                cw.Count = 123456;
                cw.Item = ConfirmWindowItemCount.ItemType.STAR;
                // Both NO and YES only close the window, so the dialog does nothing beyond being
                // shown.
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO , 
                                 (ConfirmWindow win )=>{
                                    win.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES ,
                                 (ConfirmWindow win )=>{
                                    win.Close();
                                },0.0f);
                
                cw.Open();
                
                
            }
        );
        
        _windowList.Add (
            "gacha_medal_confirm_window",
            ()=>{
                //メダルでガチャします.
                ConfirmWindowItemCount cw = CommonWindowBase.Create<ConfirmWindowItemCount>( gameObject );
                // This has the same shape as the continue dialog, but the text is formatted with
                // the literal 85 and the window shows a count of 1000 with the MEDAL item.
                cw.MainText = GameDefine.GetLocalString("gacha_medal_confirm_window" , 85 );
                cw.Count = 1000;
                cw.Item = ConfirmWindowItemCount.ItemType.MEDAL;
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                                 (ConfirmWindow obj )=>{
                                    obj.Close();
                                },0.0f);
                cw.Open();
            }
        );
        
        _windowList.Add (
            "gacha_medal_fail_window",
            ()=>{
                //メダルでガチャに失敗しました.
                ConfirmWindowItemCount cw = CommonWindowBase.Create<ConfirmWindowItemCount>( gameObject );
                // Localize.Get is called with no format arguments, unlike the confirm variant
                // above, which goes through GameDefine.GetLocalString with a value.
                cw.MainText = Localize.Get("gacha_medal_fail_window" );
                cw.Count = 10;
                cw.Item = ConfirmWindowItemCount.ItemType.MEDAL;
                // There is a single CLOSE_GREEN button, and the count of 10 is shown with the
                // MEDAL item.
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        
        _windowList.Add (
            "gacha_star_confirm_window",
            ()=>{
                //スターでガチャします.
                ConfirmWindowItemCount cw = CommonWindowBase.Create<ConfirmWindowItemCount>( gameObject );
                // This mirrors the medal confirmation, using 85 in the text, 1000 as the count and
                // STAR as the item.
                cw.MainText = GameDefine.GetLocalString("gacha_star_confirm_window" , 85 );
                cw.Count = 1000;
                cw.Item = ConfirmWindowItemCount.ItemType.STAR;
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                                 (ConfirmWindow obj )=>{
                                    obj.Close();
                                },0.0f);
                cw.Open();
            }
        );
        
        _windowList.Add (
            "gacha_star_fail_window_confirm",
            ()=>{
                //スターでガチャに失敗しました.
                ConfirmWindowItemCount cw = CommonWindowBase.Create<ConfirmWindowItemCount>( gameObject );
                // The text is formatted with no arguments; the count is 10 and the item is STAR.
                cw.MainText = Localize.Get("gacha_star_fail_window_confirm" );
                cw.Count = 10;
                cw.Item = ConfirmWindowItemCount.ItemType.STAR;
                // Two buttons, CLOSE_GREEN and TO_SHOP, are added, and both only close the window.
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0.0f);

                cw.Open();
            }
        );
        
        //Followを解除しますか窓.
        _windowList.Add (
            "follow_release_info_window",
            ()=>{
                // This is a two-step flow: a YES on this window leads to a second confirmation,
                // built from its own localized text.
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = Localize.Get("follow_release_info_window" );
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                                 (ConfirmWindow cancel)=>{
                                    cancel.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                                 (ConfirmWindow ok)=>{
                                    // The YES handler does not open the second confirmation
                                    // directly. It wraps the build in an action, stores that
                                    // action in the closing window's endAction, and only then
                                    // calls Close, so the follow-up is attached before the first
                                    // window starts closing.
                                    System.Action action = ()=>{
                                        ConfirmWindow releaseWindow = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                                        releaseWindow.MainText = Localize.Get("follow_release_confirm_window" );
                                        releaseWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                                                                    (ConfirmWindow cwCancel)=>{
                                                                        cwCancel.Close();
                                                                    },0.0f);
                                        // Both buttons of the second window only close it, so the
                                        // chain ends there.
                                        releaseWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                                                                    (ConfirmWindow cwOk)=>{
                                                                        cwOk.Close();
                                                                    },0.0f);
                                        
                                        releaseWindow.Open();
                                    };
                                    ok.endAction = action;
                                    ok.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        
        //サポートしますか
        CreateSimpleWindow ("mypage_other_support_confirm" );
        
        // This opens a web view at GameDefine.DAILY_NOTICE_URL with a localized title; unlike the
        // ConfirmWindow entries, it configures no buttons here.
        _windowList.Add (
            "Info",
            ()=>{
                (WebViewWindow.Create(gameObject , GameDefine.DAILY_NOTICE_URL, Localize.Get( "web_view_title_daily_notice") )).Open();
            }
        );
        
        _windowList.Add (
            "mypage_post_empty",
            ()=>{
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = Localize.Get("mypage_post_empty" );
                // The text is centered; only a few entries set MainTextAlign, and the rest keep
                // the window's default alignment.
                cw.MainTextAlign = ConfirmWindow.Align.CENTER;
                
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow w)=>{
                                    w.Close();
                                },
                                0f
                );
                cw.Open();
            }
        );
        
        //お手伝いキャラをセットするとプレイヤーデッキが自動的に編成されます
        //よろしいですか？
        _windowList.Add (
            "party_window_deck_auto",
            ()=>{
                // The text comes from Localize.Get with no arguments.
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = Localize.Get("party_window_deck_auto" );
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0.0f);
                // CLOSE_GREEN takes the place of YES here, and both buttons only close the window.
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0f);
                
                cw.Open();
            }
        );
        
        //プレミアムキャラが使用されています
        //削除しますか？
        _windowList.Add (
            "party_window_rare_warning",
            ()=>{
                // NO and YES both only close the window; the text is centered like the empty-post
                // entry.
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = Localize.Get("party_window_rare_warning" );
                cw.MainTextAlign = ConfirmWindow.Align.CENTER;
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                                  (ConfirmWindow cancel)=>{
                                    cancel.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                                 (ConfirmWindow ok)=>{
                                    ok.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        
        //プレミアムキャラが使用されています
        //削除しますか？100スター
        _windowList.Add (
            "party_window_sell_confirm",
            ()=>{
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );

                // This builds a two-part message: the rare-warning text, an empty line from the
                // two newlines, then the sell text with 123455 substituted into its {0}. If the
                // sell string were "Costs {0}", the result would be the warning, a blank line,
                // then "Costs 123455".
                System.Text.StringBuilder mainText = new System.Text.StringBuilder();
                mainText.Append(Localize.Get("party_window_rare_warning") + "\n\n" );
                mainText.Append(string.Format(Localize.Get("party_window_sell_confirm"),123455));
             
                cw.MainText = mainText.ToString();
                cw.MainTextAlign = ConfirmWindow.Align.CENTER;
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                                 (ConfirmWindow cancel)=>{
                                    cancel.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                                 (ConfirmWindow ok)=>{
                                    ok.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        
        
        //フレンドを使用していません
        CreateSimpleWindow ("party_window_deck_cost_error" );
        
        //プリンセスキャラが使用されていません
        CreateSimpleWindow ("party_window_select_hime_error" );
        
        //未編成の場合
        CreateSimpleWindow ("party_window_select_empty" );

        //「フレンドを使用していません。お手伝いも含めてフレンド又はお手伝いを1人以上選択してください。」
        CreateSimpleWindow ("party_window_need_kero_error" );
        
        //「フレンドを使用していません。アプリを再起動して「お手伝い」からフレンドを1人以上選択してください。」
        CreateSimpleWindow ("party_window_need_hime_kero_error" );
        
        //「装備キャラクターを削除すると、回収できなくなりますがよろしいですか？」
        CreateSimpleWindow ("party_window_sell_ok" );
        
        //「100リアルマネーを獲得しました」
        CreateSimpleWindow ("result_window_get_realmoney", 100);
        
        //「とても仲が良くなりました」
        _windowList.Add (
            "hime_limit_over",
            ()=>{
                // ConfirmWindowHimeOver takes its two handlers through SetUp instead of
                // AddButtonData, and both handlers only close the window.
                ConfirmWindowHimeOver cw = CommonWindowBase.Create<ConfirmWindowHimeOver>( gameObject );
                cw.SetUp(
                         (ConfirmWindow toParty)=>{
                            toParty.Close();
                        },
                         (ConfirmWindow toShop)=>{
                            toShop.Close();
                        }
                );
                
                cw.Open();
            }
        );
        
        //回復に必要なベリル又はムーンフラグメントを所持していません.
        if( DataManager.GetMoonPiece() >= GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE )
        {
            // Which key gets registered depends on the moon piece count read once, here in Awake,
            // so exactly one of the two entries appears in the list. For example, if
            // GetMoonPiece() equals QUEST_COST_RECOVERY_COST_MOON_PIECE, the >= test passes and
            // the moon-piece variant is registered with that cost. With one fewer, the plain
            // variant is registered with QUEST_COST_RECOVERY_COST instead.
            CreateSimpleWindow("quest_confirm_cost_error_moon_piece",GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE);
        }
        else
        {
            CreateSimpleWindow("quest_confirm_cost_error",GameDefine.QUEST_COST_RECOVERY_COST );    
        }

        
        //「回復が完了しました」
        _windowList.Add (
            "shop_home_cure_confirm_ok",
            ()=>{
                // This standalone completion window shows the same text that the cure
                // confirmation's follow-up shows below.
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = Localize.Get("shop_home_cure_confirm_ok" );
                
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow ok)=>{
                                    ok.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        
        //登録してください.
        CreateSimpleWindow("result_guest_window_regist" );
        
        //体力リカバリしますか
        _windowList.Add (
            "result_levelup_window_recover",
            ()=>{
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                // Three paragraphs are joined by blank lines: the recover text, the cost text
                // formatted with 100, and the expand text formatted with 60. With a cost string of
                // "{0} stars", the middle paragraph reads "100 stars".
                System.Text.StringBuilder mainText = new System.Text.StringBuilder( Localize.Get("result_levelup_window_recover" ));
                mainText.Append("\n\n");
                mainText.Append( string.Format(Localize.Get("result_levelup_window_cost" ),100) );
                mainText.Append("\n\n");
                mainText.Append( string.Format(Localize.Get("result_levelup_window_expand" ),60) );
                cw.MainText = mainText.ToString();
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow obj )=>{
                                    obj.Close();
                                },0.0f);
                cw.Open();
            }
        );
        
        
        _windowList.Add (
            "shop_home_cure_already",
            ()=>{
                // The three "already" entries share this shape: GetLocalString with no arguments
                // and a single CLOSE_GREEN button that closes the window.
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = GameDefine.GetLocalString("shop_home_cure_already");
                
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow okWin)=>{
                                    okWin.Close();
                                },0.0f);
                
                cw.Open();
            }
        );

        
        //回復しますか
        _windowList.Add (
            "shop_home_cure_confirm",
            ()=>{
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                // The cost text is formatted with QUEST_COST_RECOVERY_COST, the plain recovery
                // cost rather than the moon-piece one.
                cw.MainText = GameDefine.GetLocalString("shop_home_cure_confirm" , GameDefine.QUEST_COST_RECOVERY_COST);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO ,
                                 (ConfirmWindow obj)=>{
                                    obj.Close();
                                },0.0f);
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
                                 (ConfirmWindow obj )=>{
                                    // This uses the same deferred pattern as the follow-release
                                    // dialog. YES stores an action that builds the
                                    // "shop_home_cure_confirm_ok" window in endAction and then
                                    // closes. The follow-up repeats the code of the standalone
                                    // entry above rather than invoking it.
                                    System.Action action = ()=>{
                                        ConfirmWindow cw2 = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                                        cw2.MainText = Localize.Get("shop_home_cure_confirm_ok" );
                                        
                                        cw2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                                         (ConfirmWindow ok)=>{
                                                            ok.Close();
                                                        },0.0f);
                                        
                                        cw2.Open();
                                    };

                                    obj.endAction = action;
                                    obj.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        

        //拡張候補はすでに解放されています.
        _windowList.Add (
            "shop_extend_hime_already",
            ()=>{
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = GameDefine.GetLocalString("shop_extend_hime_already");
                
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow okWin)=>{
                                    okWin.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        
        //スペースを拡張しますか.
        _windowList.Add (
            "shop_hime_extend_confirm",
            ()=>{
                ConfirmWindowShopExtend cw = CommonWindowBase.Create<ConfirmWindowShopExtend>( gameObject );
                // SetUp receives TextType.HIME, 60, and 60 plus HIME_BOX_EXPANSION_NUM, then two
                // handlers that only close. If HIME_BOX_EXPANSION_NUM were 5, the values would be
                // 60 and 65, the same pair the completion entry below passes as literals.
                cw.SetUp(ConfirmWindowShopExtend.TextType.HIME,
                         60,
                         60 + GameDefine.HIME_BOX_EXPANSION_NUM,
                         (ConfirmWindow okWin)=>{
                            okWin.Close();
                        },
                         (ConfirmWindow cancel)=>{
                            cancel.Close();
                        }
                );
                
                cw.Open();
            }
        );
        
        //プリンセスキャラの最大数が拡張されました.
        _windowList.Add (
            "shop_hime_extend_complete",
            ()=>{
                // The completion window gets TextType.HIME, the fixed values 60 and 65, and one
                // handler that closes it.
                ConfirmWindowShopExtendComplete cw = CommonWindowBase.Create<ConfirmWindowShopExtendComplete>( gameObject );
                cw.SetUp(ConfirmWindowShopExtendComplete.TextType.HIME,
                         60,
                         65,
                         (ConfirmWindow okWin)=>{
                            okWin.Close();
                        }
                );
                
                cw.Open();
            }
        );
        
        _windowList.Add (
            "shop_extend_friend_already",
            ()=>{
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = GameDefine.GetLocalString("shop_extend_friend_already");
                
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow okWin)=>{
                                    okWin.Close();
                                },0.0f);
                
                cw.Open();
            }
        );
        
        //フレンドの最大数が拡張されました.
        _windowList.Add (
            "shop_friend_extend_complete",
            ()=>{
                // The extend dialog opens first, with TextType.FRIEND, 40, and 40 plus
                // FORROW_EXPANSION_NUM; the completion window appears only through the second
                // handler.
                ConfirmWindowShopExtend cw = CommonWindowBase.Create<ConfirmWindowShopExtend>( gameObject );
                cw.SetUp(ConfirmWindowShopExtend.TextType.FRIEND,
                         40,
                         40 + GameDefine.FORROW_EXPANSION_NUM,
                         (ConfirmWindow obj )=>{
                            obj.Close();
                        },
                         (ConfirmWindow obj )=>{
                            // The second handler defers a ConfirmWindowShopExtendComplete with 40
                            // and 45 through endAction and then closes. The first handler only
                            // closes, so the completion window never appears from it.
                            System.Action action = ()=>{
                                ConfirmWindowShopExtendComplete cwc = CommonWindowBase.Create<ConfirmWindowShopExtendComplete>( gameObject );
                                cwc.SetUp(ConfirmWindowShopExtendComplete.TextType.FRIEND,
                                          40,
                                          45,
                                          (ConfirmWindow ok)=>{
                                            ok.Close();
                                        }
                                );
                                cwc.Open();
                            };
                            obj.endAction = action;
                            obj.Close();
                        }
                );
                
                cw.Open();
            }
        );
        
        _windowList.Add (
            "warning_purchase_limit_over",
            ()=>{
                ConfirmWindow pw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                pw.MainText = GameDefine.GetLocalString("warning_purchase_limit_over");
                
                // The handler closes pw, captured from the enclosing lambda, rather than using its
                // own cw parameter.
                pw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow cw)=>{
                                    pw.Close();
                                },0.0f);
                
                pw.Open();
            }
        );
        

        //ショップでアイテム購入確認.
        _windowList.Add (
            "shop_detail",
            ()=>{
                // ConfirmWindowShopBuyDetail is filled by SetData with two literal numbers and
                // opened, with no buttons added here.
                ConfirmWindowShopBuyDetail cw = CommonWindowBase.Create<ConfirmWindowShopBuyDetail>( gameObject );
                cw.SetData(1234567,1237890);
                cw.Open();
                
                
            }
        );

        
    }

    // Use this for initialization
    private void Start () {
        // Because this runs after Awake has filled _windowList, every registered key gets exactly
        // one cell, created in the dictionary's enumeration order. origCell is the clone source on
        // every pass and is destroyed only after the loop and the scroll setup.
        foreach( KeyValuePair<string , System.Action> pair in _windowList )
        {
            // Instantiate on a component clones its whole GameObject and returns the matching
            // component of the copy, so the cast yields the clone's WindowCheckCell.
            WindowCheckCell newCell = (WindowCheckCell)GameObject.Instantiate(origCell);
            // Each clone is placed relative to grid.gameObject before SetData gives it the key it
            // shows and the action it carries.
            GameUtility.InitializeLocalTransform( grid.gameObject , newCell.gameObject );
            newCell.SetData( pair.Key , pair.Value );
        }
        
        //基礎単位の高さからいい感じのスクロール
        dragPanel.UpdateContents();
        // The start edge is fixed at 500, and the end edge grows with the content. With a
        // cellHeight of 100 and 40 entries, edgeEnd is 500 + 4000 - 900 = 3600. With three entries
        // of 100, it is -100, below edgeStart.
        dragPanel.edgeStart = 500.0f;
        dragPanel.edgeEnd = 500.0f + grid.cellHeight * _windowList.Count - 900f;
        // UpdateContents runs before the edges are set and InitByStartEdge after, so the panel
        // initializes from the start edge using the new values.
        dragPanel.InitByStartEdge();
        
        //原本をみえないようにしておく.
        GameObject.Destroy (origCell.gameObject );
    }
    
    /// <summary>
    /// 単体処理作成用
    /// </summary>
    /// <param name="title">Title.</param>
    private void CreateSimpleWindow(string title)
    {
        // The message is looked up once, here in Awake, and the resulting string is captured by
        // the registered action, so a later language change does not alter it. Single-argument
        // calls such as CreateSimpleWindow("API_MAINTENANCE") bind to this overload because C#
        // prefers the non-params form.
        CreateSimpleWindowMesg(title , GameDefine.GetLocalString(title));
    }


    /// <summary>
    /// 単体処理作成用
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="objs">Objects.</param>
    private void CreateSimpleWindow(string title, params object[] objs)
    {
        // Calls with extra arguments land here; for example,
        // CreateSimpleWindow("result_window_get_realmoney", 100) passes objs = { 100 } to
        // GetLocalString for formatting.
        CreateSimpleWindowMesg(title , GameDefine.GetLocalString(title ,objs ));
    }
    
    /// <summary>
    /// Create simple window メッセージ版
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="mesg">メッセージ</param>
    private void CreateSimpleWindowMesg(string title , string mesg)
    {
        // Dictionary.Add throws ArgumentException on a key that is already present, so every key
        // registered in Awake, simple or inline, must be unique. A duplicate stops the
        // registrations that follow it. The title serves as both the dictionary key and the label
        // the cell receives.
        _windowList.Add (
            title,
            ()=>{
                ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>( gameObject );
                cw.MainText = mesg;
                // The only button is CLOSE_GREEN, and it closes the window that is passed to its
                // handler.
                cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                                 (ConfirmWindow cw2)=>{
                                    cw2.Close();
                                },0.0f);
                cw.Open();
            }
        );
    }
}
