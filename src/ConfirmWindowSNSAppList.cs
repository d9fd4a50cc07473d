/*
 * Lists the apps named by the native plugin's package list as scrollable cells with icons, and
 * sends an invite message through whichever app the user taps. OnConfirmStart loads the window
 * prefab, swaps the drag area's panel for a soft-clipped one and starts InitAndroidIconDataList.
 * That coroutine reads the package list as triples, builds one SNSAppIconData per triple with a
 * decoded icon texture, adds a cell for each and then sizes the scroll range to the cell count.
 * Tapping a cell whose app name contains "facebook" opens a separate posting window; any other
 * cell launches the app with SNSMessage. OnWindowDestroy frees the icon textures that the
 * coroutine created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// SNS App ListView
/// </summary>
public class ConfirmWindowSNSAppList : ConfirmWindow
{
    /// <summary>
    /// Found by walking up the parents at start; used as the parent of the warning window shown
    /// when no apps are listed.
    /// </summary>
    private HomeSceneManager _manager;
    private CommonDragArea _dragArea;

    /// <summary>
    /// Text handed to the launched app, and to the Facebook window and its post.
    /// </summary>
    public string SNSMessage { get; set; }
    /// <summary>
    /// Formatted into the localized invite text that the Facebook branch logs.
    /// </summary>
    public string SelfFriendID { get; set; }

    public string _sendMessage;
    /// <summary>
    /// Filled by the coroutine, one entry per package triple; OnWindowDestroy walks it to destroy
    /// the textures.
    /// </summary>
    public List<SNSAppIconData> _appIconDataList;

    protected override void OnConfirmStart()
    {
        GameObject prefab = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowSNSAppList"));
        GameUtility.InitializeLocalTransform(_mainObject, prefab);
        prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        // Window
        UILabel title = prefab.transform.Find("Title").GetComponent<UILabel>();
        title.text = string.Empty;
        mainLabel = prefab.transform.Find("Text").GetComponent<UILabel>();
        mainLabel.text = MainText;
        // 678 = the 640 default plus 26 at the top and 12 at the bottom.
        size = new Vector2(522f, 640f + 38f); // default 640 + plus(top:26f, bottom:12f)
        // Also feeds the scroll hit area and edgeStart once the cells exist.
        yoffset = -72f;

        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);

        _dragArea = CommonDragArea.Create(gameObject);

        _dragArea.CellWidth = 640;
        _dragArea.CellHeight = 120;

        // The drag area's own panel and rigidbody are removed so a clipping panel on the drag area
        // object can take over.
        _dragArea.DragPanel.enabled = true;
        UIPanel BasePanel = _dragArea.DragPanel.GetComponent<UIPanel>();
        // Disabled first because Destroy only takes effect at the end of the frame.
        BasePanel.enabled = false;
        Destroy(BasePanel);
        Destroy(_dragArea.DragPanel.rigidbody);

        UIPanel panel = _dragArea.gameObject.AddComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        // Clips to a 600 x 560 region centred 25 units below the origin, fading over 10 units
        // vertically.
        panel.clipRange = new Vector4(0, -25, 600, 560);
        panel.clipSoftness = new Vector2(0f, 10);
        panel.sortingOrder = 170;

        // Points the drag panel at the new clipping panel in place of the destroyed one.
        _dragArea.DragPanel.panel = panel;

        // Initialized here while empty, and again in the coroutine after the cells are added.
        _dragArea.SetDefaultDragPanel();
        _dragArea.SetInitialize ();

        StartCoroutine(InitAndroidIconDataList());
    }


    private IEnumerator InitAndroidIconDataList()
    {
        Debug.Log("=======InitAndroidIconDataList=======");

        // Flat array holding an app name, a package name and a main activity name for each app.
        string[] sPkgList = UchihimePlugin.getPackageList();

        if (sPkgList == null)
        {
            // A null list ends the coroutine with no cells and no warning window.
            yield break;
        }

        // Integer division drops any incomplete trailing triple, e.g. 7 strings give 2 apps and
        // the last string is ignored.
        int availableAppCount = sPkgList.Length / 3;

        _appIconDataList = new List<SNSAppIconData>();

        string debugStr = string.Empty;

        for(int i=0; i<availableAppCount; i++)
        {
            SNSAppIconData iconData = new SNSAppIconData();
            iconData.appName = sPkgList[i * 3];
            iconData.packageName = sPkgList[i * 3 + 1];
            iconData.mainActivityName = sPkgList[i * 3 + 2];

            iconData.iconFilePath = UchihimePlugin.getApplicationIcon_FilePath(Application.temporaryCachePath, sPkgList[i * 3 + 1]);

            debugStr += GameDefine.GetSaveDataPath(iconData.packageName) + "\n";        
            // Added before its texture loads, so an entry whose icon throws IOException still gets
            // a cell, with iconTex left null.
            _appIconDataList.Add(iconData);
            debugStr += "=======UchihimeIcon========Load Icon >>> AppName:" + iconData.appName + " | FilePath : " + iconData.iconFilePath + " | mainActivityName = " + iconData.mainActivityName + "\n";

            try
            {
                byte[] iconBytes = UchihimePlugin.getApplicationIcon(iconData.packageName);
                // LoadImage replaces the 2 x 2 size with the decoded image's size.
                Texture2D iconTex = new Texture2D (2, 2, TextureFormat.ARGB32, false );
                iconTex.LoadImage (iconBytes);

                iconTex.wrapMode = TextureWrapMode.Clamp;
                iconTex.anisoLevel = 0;
                iconTex.filterMode = FilterMode.Bilinear;

                iconTex.Apply();

                iconData.iconTex = iconTex;

            } catch (System.IO.IOException ex) {
                Debug.LogError(ex.Message);
            }
        }

        Debug.Log(debugStr);

        // Waits one frame before creating the cells.
        yield return null;

        if (_appIconDataList != null && _appIconDataList.Count > 0)
        {
            for (int i = 0; i < _appIconDataList.Count; i++)
            {
                GameObject g = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/SNSAppListCell"));
                SNSAppListCell cell = g.GetComponent<SNSAppListCell>();
                cell.SetData(_appIconDataList[i]);
                cell.Index = i;
                // Each cell's click either opens the Facebook window or launches the app; both
                // paths then send the INVITE_OUTSIDE event.
                cell.ClickAction = (c) =>
                {
                    SNSAppListCell snsAppCell = c as SNSAppListCell;
                    // Matched case-insensitively anywhere in the app name, so any app whose name
                    // contains "facebook" takes this branch.
                    if (snsAppCell.IconData.appName.ToLower().Contains("facebook"))
                    {
                        ConfirmWindowAndroidFacebook w = CommonWindowBase.Create<ConfirmWindowAndroidFacebook>(this.gameObject);
                        w.MainText = string.Empty;
                        w.Title = string.Empty;
                        w.SetUp(
                            SNSMessage,
                            ()=>{
                                string postMessage = string.Format(Localize.Get("friend_invite_sns_msg"), SelfFriendID);
                                string appUrl = Localize.Get("app_download_url_android");
                                string appName = Localize.Get("friend_invite_sns_name");
                                string caption = Localize.Get("friend_invite_sns_caption");
                                string description = postMessage;
                                string picture = Localize.Get("friend_invite_sns_picture");

                                Debug.Log(postMessage + "\n" + appUrl + "\n" + appName + "\n" + caption + "\n" + description + "\n" + picture + "\n");

                                // Posts through the plugin; the result arrives in
                                // OnAndroidFacebookPostCompletionHandlerProcess.
                                UchihimePlugin.sendMessageFacebookFull(SNSMessage, appName, caption, description, appUrl, picture, string.Empty, OnAndroidFacebookPostCompletionHandlerProcess);
                                // Reports the invite; both callbacks are empty, so success and
                                // error results are ignored.
                                UchihimeGameService.Instance.FriendInviteComp(
                                    (List<UserMissionHistory> dto)=>{},
                                    (SgApiErrorInfo errorInfo)=>{}
                                )                                ;

                                w.Close();                                
                            },
                            ()=>{ w.Close(); }
                        );

                        // Scrolling is frozen while the Facebook window is open and restored
                        // through endAction when it ends.
                        w.endAction = () => { _dragArea.DragPanel.enabled = true; };
                        _dragArea.DragPanel.enabled = false;

                        w.Open();                        
                    }// end if
                    else if(snsAppCell.IconData != null)
                    {
                        // The invite is reported before the app is launched with SNSMessage.
                        UchihimeGameService.Instance.FriendInviteComp(
                            (List<UserMissionHistory> dto)=>{},
                            (SgApiErrorInfo errorInfo)=>{}
                        )                        ;
 
                        UchihimePlugin.launchIntentSend(snsAppCell.IconData.packageName, snsAppCell.IconData.mainActivityName, SNSMessage);                                                
                    }// end else if 

                    // Runs after either branch, on every tap.
                    SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly(SimbaConstants.INVITE_OUTSIDE, string.Empty);
                };

                _dragArea.CellAdd(cell);

                BoxCollider cellCollider = g.GetComponent<BoxCollider>();
                if ( cellCollider == null ) {
                    cellCollider = g.AddComponent<BoxCollider>();
                }
                // The collider matches the 640 x 120 cell size so the whole cell takes the tap.
                cellCollider.size = new Vector3(_dragArea.CellWidth, _dragArea.CellHeight, 1.0f);
                cellCollider.center = new Vector3(0, 0, 1f);
            }

            _dragArea.SetDefaultDragPanel();
            _dragArea.SetInitialize ();
            // With yoffset at -72 the hit area's y is -50 - 36 = -86.
            _dragArea.DragPanel.scrollHitArea = new Vector4(0, -50f + (yoffset * 0.5f), 640f, 540f);

            _dragArea.DragPanel.scrollBar.GetComponent<UIAnchor>().enabled = false;
            _dragArea.DragPanel.scrollBar.GetComponent<UIPanel>().alpha = 1f;            
            _dragArea.DragPanel.scrollBar.transform.localPosition = new Vector3(-70f, 225f, 0f);
            _dragArea.DragPanel.scrollBar.scrollBaseLength = 528;
            // Divided by screen height so the -270 offset becomes a fraction of the screen.
            _dragArea.DragPanel.scrollBar.Anchor.relativeOffset = new Vector2(0f, -270f / UIRootScreenAdjust.ScreenSize.y);

            // (540 - 72) / 2 = 234.
            _dragArea.DragPanel.edgeStart = (540f + yoffset) * 0.5f;
            // Scroll end grows by 120 per app, e.g. 5 apps give 600 + 234 - 540 = 294.
            _dragArea.DragPanel.edgeEnd = _dragArea.CellHeight * availableAppCount + _dragArea.DragPanel.edgeStart - 540f;
            _dragArea.DragPanel.InitByStartEdge();
        }
        else
        {
            // Reached when the list is empty, i.e. the package list held fewer than three strings.
            OpenNoAvaliableAppWarningWindow();
        }
    }

    private void OnAndroidFacebookPostCompletionHandlerProcess(string error, object result)
    {
        string text = string.Empty;

        // A null or empty error string counts as a successful post.
        if (string.IsNullOrEmpty(error))
        {
            Debug.LogError("Facebook Post Succeed");
            text = Localize.Get("friend_invite_sns_facebook_post_succeed");
        }
        else
        {
            Debug.LogError("Facebook Post Error: \n " + error);
            text = Localize.Get("friend_invite_sns_facebook_post_failed");
        }

        // Parented to the top UI root rather than this window, so the result is shown on its own.
        ConfirmWindow w = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
        w.gameObject.layer = 15;
        w.MainText = text;
        w.MainTextAlign = ConfirmWindow.Align.CENTER;

        w.AddButtonData(
            ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
            (cw)=>
            {
                cw.Close();
            },
            0f
        );

        w.Open();

    }

    private void OpenNoAvaliableAppWarningWindow()
    {
        ConfirmWindow w = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
        w.MainText = Localize.Get("mypage_post_empty");
        w.MainTextAlign = ConfirmWindow.Align.CENTER;

        w.AddButtonData(
            ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
            (cw) =>
            {
                cw.Close();
            },
            0f
        );

        w.Open();
    }

    /// <summary>
    /// Each texture is cleared from its entry before it is destroyed, then unused assets are
    /// unloaded.
    /// </summary>
    protected override void OnWindowDestroy()
    {
        if (_appIconDataList != null)
        {
            for (int i = 0; i < _appIconDataList.Count; i++)
            {
                Texture iconTex = _appIconDataList[i].iconTex;
                if (iconTex != null)
                {
                    _appIconDataList[i].iconTex = null;
                    UnityEngine.Object.Destroy(iconTex);
                }
            }
        }

        Resources.UnloadUnusedAssets();
    }
}

/// <summary>
/// Android App Icon Data.
/// </summary>
[Serializable]
public class SNSAppIconData
{
    /// <summary>
    /// Second string of each triple; also the key for the icon bytes and the launch intent.
    /// </summary>
    public string packageName;
    /// <summary>
    /// Third string of each triple, passed to launchIntentSend together with the package name.
    /// </summary>
    public string mainActivityName;

    /// <summary>
    /// First string of each triple; the Facebook check runs on this value.
    /// </summary>
    public string appName;
    public string iconFilePath;
    /// <summary>
    /// Created and owned by the list window, which destroys it in OnWindowDestroy; null if loading
    /// threw IOException.
    /// </summary>
    public Texture2D iconTex;
}
