/*
 * Plays background music on one AudioSource and sound effects on a fixed pool of sixteen
 * AudioSources, all kept as children of a single persistent GameObject reached through Instance.
 * Awake reads the base sound definition JSON from Resources and builds the sources, then a
 * coroutine replays load requests made before it finished and sets _isInit, which gates Update.
 * Callers load BGM clips and SE groups by name, then play them through static wrappers, most of
 * which return early once the application is quitting. Update drives BGM fades and custom loop
 * points every frame, while SE volumes are fixed when a sound starts or its layer volume is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Audioのレイヤー統合版シングルトン
/// </summary>
public class SoundManager : MonoBehaviour
{
    // レイヤー数定義
    public const int SE_LAYER_MAX = 16;	// SEの総レイヤー数
    /// <summary>
    /// PlaySE with layer -1 scans from index 0 and breaks once the index exceeds this value, so
    /// indices 0 through 8 can be chosen automatically; higher layers are only used when a caller
    /// passes them explicitly.
    /// </summary>
    public const int SE_AUTO_LAYER_MAX = 8;	// SEが自動で設定されるときの最大レイヤー数（それ以陰を設定する場合はstaticなintを足すなりなんなりしてください

    /// <summary>
    /// Replaced in Awake by the deserialized base definition; AddDefine later appends entries to
    /// its bgm and se lists.
    /// </summary>
    [SerializeField] private SoundDefine _define;
    [SerializeField] private Transform _listenerTransform;

    // BGM関連
    private SortedDictionary<string, AudioClip> _bgmClip;
    /// <summary>
    /// Definition of the clip last set by _SetBGMFile; its loopSTime and loopETime drive the loop
    /// jump in Update, and a null value disables that jump.
    /// </summary>
    private SoundDefine.BGM _currentBgmDefine = null;
    private AudioSource _bgmSource;	// BGM用オーディオオブジェクト
    /// <summary>
    /// Set together with AudioSource.loop in _PlayBGM; when true, Update also applies the
    /// definition's loop points.
    /// </summary>
    private bool _bgmLoop = false;	// BGMのLoop判定
    /// <summary>
    /// Volume before the global multiplier; fades interpolate between zero and this value.
    /// </summary>
    private float _bgmVolume;	// BGMのボリューム
    private FadeMode _bgmFadeMode;	// フェードインアウトの状態
    private float _bgmFadeInterval;	// フェードにかける時間
    /// <summary>
    /// Compared with Time.time each frame to compute fade progress.
    /// </summary>
    private float _bgmFadeStartTime;	// フェードインアウト開始時間

    // SE関連
    private SoundEffectObject[] _seObjectList;	// 再生待機中のSEのパラメータなど
    /// <summary>
    /// Keyed by group name; an entry exists only after a group load has finished.
    /// </summary>
    private Dictionary<string, SoundGroup> _seGroup;	// セットされているSEの実態が読み込まれているグループ

    /// <summary>
    /// False until Init has run one frame after Awake; while false, Update does nothing and the
    /// Exists queries return false.
    /// </summary>
    private bool _isInit = false;

    /// <summary>
    /// Names requested while _isInit is false; Init loads them again and then clears both lists.
    /// </summary>
    private List<string> _reqBGM;
    private List<string> _reqSE;

    /// <summary>
    /// Awake passes only the part after "Resources/" to Resources.Load: that marker is ten
    /// characters long, so the path becomes "Data/SoundDefine".
    /// </summary>
    public static readonly string SOUND_DEFINE_FILE = "/Uchihime/Resources/Data/SoundDefine";
    public static readonly string SE_DIRECTORY = "Sounds/SE/";
    public static readonly string BGM_DIRECTORY = "Sounds/BGM/";

    /// <summary>
    /// Multipliers applied on top of per-call volumes: for BGM at every volume write, for SE only
    /// when a sound starts or its layer volume is set.
    /// </summary>
    public float GLOBAL_BGM_VOLUME = 0.5f;
    public float GLOBAL_SE_VOLUME = 0.5f;

    private GameObject _soundContainer;
    /// <summary>
    /// Guards Awake so a second call on the same component returns at once.
    /// </summary>
    protected bool _awake = false;

    //シングルトン変数
    protected static SoundManager _instance;

    //デストラクタのころ合い
    private static bool isShuttingDown = false;

    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // When no manager exists, a GameObject with this component is created and Awake is
                // called directly; the _awake flag makes that call do nothing if Unity already ran
                // Awake during AddComponent.
                var obj = new GameObject("SoundManager");
                _instance = obj.AddComponent<SoundManager>();
                _instance.Awake();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        if (_awake) return;
        _awake = true;

        // A manager created after the first destroys its own GameObject, leaving _instance and its
        // loaded clips untouched.
        if (_instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;

            _isInit = false;

            TextAsset text = Resources.Load(SOUND_DEFINE_FILE.Substring(SOUND_DEFINE_FILE.LastIndexOf("Resources/") + 10), typeof(TextAsset)) as TextAsset;

            if (text == null)
            {
                Debug.LogError("Sound define not found!");
            }

            // The TextAsset bytes are read as UTF-8 JSON and deserialized into the base
            // definition.
            var json = System.Text.Encoding.UTF8.GetString(text.bytes);

            _define = JsonFx.Json.JsonReader.Deserialize<SoundDefine>(json);

            // BGM
            {
                var bgmObj = new GameObject("BGMObject");
                bgmObj.transform.parent = this.transform;
                _bgmSource = bgmObj.AddComponent<AudioSource>();

                _bgmClip = new SortedDictionary<string, AudioClip>();
                _bgmVolume = 1.0f;
            }

            // SE
            {
                _seGroup = new Dictionary<string, SoundGroup>();

                // All SE_LAYER_MAX sources are created up front, one child GameObject each, so
                // PlaySE never creates sources; each wrapper's AudioObject must be set before its
                // Volume is written.
                _seObjectList = new SoundEffectObject[SE_LAYER_MAX];

                for (int i = 0; i < SE_LAYER_MAX; i++)
                {
                    var se = new GameObject("SEObject" + i);
                    se.transform.parent = this.transform;
                    _seObjectList[i] = new SoundEffectObject();
                    _seObjectList[i].AudioObject = se.AddComponent<AudioSource>();
                }
            }

            _reqBGM = new List<string>();
            _reqSE = new List<string>();

            // Init runs as a coroutine so requests queued during this frame are processed after a
            // one-frame wait.
            StartCoroutine(Init());

            // Keeps the manager and its child sources alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }
    }

    private System.Collections.IEnumerator Init()
    {
        // Waits one frame before loading, giving other components a chance to queue requests
        // first.
        yield return 0;

        if (_reqSE.Count > 0)
        {
            // Iterates a copy because _LoadSEGroup appends to _reqSE again while _isInit is still
            // false, which would change the list during a foreach over it.
            var seGroups = _reqSE.ToArray();

            foreach (var g in seGroups)
            {
                _LoadSEGroup(g);
            }
        }

        if (_reqBGM.Count > 0)
        {
            // Copied for the same reason: _LoadBGMFile re-queues the name while _isInit is false.
            var bgms = _reqBGM.ToArray();

            foreach (var bgm in bgms)
            {
                _LoadBGMFile(bgm);
            }
        }

        // Cleared after both loops, so entries re-added during the loops are dropped as well.
        _reqSE.Clear();
        _reqBGM.Clear();

        _isInit = true;
    }

    /// <summary>
    /// アプリケーションが終了したとき
    /// </summary>
    private void OnApplicationQuit()
    {
        // From here on every guarded static wrapper returns its default value instead of reaching
        // Instance.
        isShuttingDown = true;
        DestroyImmediate(gameObject);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // StopCoroutine with a string only stops coroutines started with the same string,
            // which is why OnUnityActive is started by name below.
            StopCoroutine("OnUnityActive");
        }
        else
        {
            StartCoroutine("OnUnityActive");
        }
    }

    private System.Collections.IEnumerator OnUnityActive()
    {
        if (_bgmSource != null)
        {
            // On resume the BGM stays muted with its volume forced to zero for 0.1 seconds, then
            // is unmuted and faded in over one second; _PlayBGMFadeIn only restarts playback if
            // the source is not already playing.
            _bgmSource.mute = true;

            var start = Time.time;

            while (Time.time - start < 0.1f)
            {
                this.UpdateBGMVolume(0.0f);
                yield return 0;
            }

            _bgmSource.mute = false;

            start = Time.time;

            this._PlayBGMFadeIn(true, 1.0f);
        }

        yield break;
    }

    /// <summary>
    /// 起動時の初期処理
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// 毎フレームの処理
    /// </summary>
    private void Update()
    {
        // Nothing, including fades and loop points, runs until Init has finished.
        if (!_isInit) return;

        // BGMのフェード処理　並置してますが、同時に行わないでください。未定義です。
        var bgmFadedVolume = _bgmVolume;

        switch (_bgmFadeMode)
        {
            case FadeMode.NONE:
                break;

            case FadeMode.FADE_OUT:
                if (Time.time - _bgmFadeStartTime > _bgmFadeInterval)
                {
                    // Once the elapsed time passes the interval, playback stops and fading ends;
                    // _bgmVolume keeps its value, so the next frame writes the full stored volume
                    // again.
                    this._StopBGM();
                    _bgmFadeMode = FadeMode.NONE;
                }
                else
                {
                    // Example: _bgmVolume 1.0, interval 2 seconds and 0.5 seconds elapsed give t =
                    // 0.25 and a volume of 0.75; UpdateBGMVolume then multiplies by
                    // GLOBAL_BGM_VOLUME 0.5, so the source plays at 0.375.
                    bgmFadedVolume = Mathf.Lerp(_bgmVolume, 0.0f, (Time.time - _bgmFadeStartTime) / _bgmFadeInterval);
                }
                break;

            case FadeMode.FADE_IN:
                if (Time.time - _bgmFadeStartTime > _bgmFadeInterval)
                {
                    _bgmFadeMode = FadeMode.NONE;
                }
                else
                {
                    bgmFadedVolume = Mathf.Lerp(0.0f, _bgmVolume, (Time.time - _bgmFadeStartTime) / _bgmFadeInterval);
                }
                break;
        }

        if (_bgmSource != null)
        {
            // The computed volume is written directly, with no tween, every frame once
            // initialized.
            this.UpdateBGMVolume(bgmFadedVolume);
        }

        if (_bgmLoop && _currentBgmDefine != null && _bgmSource.time >= _currentBgmDefine.loopETime)
        {
            Debug.Log(_currentBgmDefine.loopSTime + " e:" + _currentBgmDefine.loopETime);
            // Keeps the overshoot past the loop end. Example: loopSTime 10, loopETime 70 and time
            // 70.02 give 70.02 - 70 + 10 = 10.02.
            _bgmSource.time = _bgmSource.time - _currentBgmDefine.loopETime + _currentBgmDefine.loopSTime;

            // Restarts the source if it reached the clip's end before the jump could happen.
            if (!_bgmSource.isPlaying)
            {
                _bgmSource.Play();
            }
        }
    }

    /// <summary>
    /// name and fileName in a definition entry are parallel lists: the SE name at the same index as
    /// the matching file name is returned, or an empty string when the group or file is not
    /// defined.
    /// </summary>
    private string GetSENameByFileName(string group, string seFileName)
    {
        string result = string.Empty;
        if (_define != null && _define.se != null)
        {
            var se = _define.se.Find(obj => obj.groupName == group);

            if (se != null)
            {
                int index = se.fileName.FindIndex(obj => obj == seFileName);
                if (index >= 0)
                {
                    result = se.name[index];
                }
            }
        }

        return result;
    }

    /// <summary>
    /// ユーザーローカルの音量設定を適用する
    /// </summary>
	public static void SetUpGlovalVolume()
    {
        if (isShuttingDown) return;

        // New values reach BGM on the next Update write, but a playing SE keeps its volume until
        // PlaySE or SetSEVolume runs again for its layer.
        Instance.GLOBAL_BGM_VOLUME = DataManager.GetLocalUserData().bgmVolume;
        Instance.GLOBAL_SE_VOLUME = DataManager.GetLocalUserData().seVolume;
    }

    /// <summary>
    /// 設定されたBGMクリップを再生待機に設定する
    /// </summary>
    public static void SetBGMFile(string name)
    {
        if (isShuttingDown) return;

        Instance._SetBGMFile(name);
    }

    private void _SetBGMFile(string name)
    {
        // Any current track is stopped before the source's clip is swapped.
        if (IsPlayBGM())
        {
            _StopBGM();
        }

        AudioClip clip;

        // Only clips already loaded through LoadBGMFile can be set; otherwise the source keeps its
        // previous clip.
        if (!_bgmClip.TryGetValue(name, out clip))
        {
            Debug.LogError("SoundManager : Clip not loaded.");
            return;
        }

        _bgmSource.clip = clip;
        // Prepares the source without starting it; PlayBGM or PlayBGMFadeIn must follow, and the
        // play call sets looping.
        _bgmSource.time = 0.0f;
        _bgmSource.loop = false;
        _bgmSource.playOnAwake = false;

        // Resets the stored BGM volume to 1 and writes it at once.
        _SetBGMVolume(1.0f);

        // Find returns null when the name has no definition entry, which turns off the loop-point
        // jump in Update.
        if (_currentBgmDefine == null || _currentBgmDefine.name != name)
        {
            _currentBgmDefine = _define.bgm.Find(obj => obj.name == name);
        }
    }

    /// <summary>
    /// SoundDefineからBGMの読み込みを行う
    /// </summary>
	public static void LoadBGMFile(string name)
    {
        if (isShuttingDown) return;

        Instance._LoadBGMFile(name);
    }

    private void _LoadBGMFile(string name)
    {
        // Before Init completes the name is queued and the load still goes ahead; Init's replay
        // then returns at the ContainsKey check for clips already loaded.
        if (!_isInit)
        {
            _reqBGM.Add(name);
        }

        if (_bgmClip.ContainsKey(name))
        {
            return;
        }

        SoundDefine.BGM bgmGroup = _define.bgm.Find(x => x.name == name);

        if (bgmGroup == null)
        {
            Debug.LogError(name + " bgm group is not contains in sound define.");

            return;
        }

        // Resources is tried first with the definition's fileName; when no clip comes back, an
        // asset bundle looked up by the BGM name is used and its main asset taken as the clip.
        var clip = Resources.Load(bgmGroup.fileName, typeof(AudioClip)) as AudioClip;

        if (clip == null)
        {
            var asset = ResourceManager.GetAssetBundle(bgmGroup.name);
            if (asset == null)
            {
                Debug.LogError(name + " BGM Asset is null!!");
                return;
            }

            clip = asset.mainAsset as AudioClip;
            if (clip == null)
            {
                Debug.LogError(name + " Audio Clip Load AssetBundle Error!!");
                return;
            }
        }

        // The early ContainsKey return keeps this Add from ever seeing a duplicate key.
        _bgmClip.Add(name, clip);
    }

    /// <summary>
    /// 指定されたBGMファイルをアンロード
    /// </summary>
    /// <param name="name"></param>
    public static void UnLoadBGMFile(string name)
    {
        if (isShuttingDown) return;

        Instance._UnLoadBGMFile(name);
    }

    private void _UnLoadBGMFile(string name)
    {
        AudioClip clip;
        // An unloaded clip is also dropped from the map, so it must be loaded again before
        // SetBGMFile can use it.
        if (_bgmClip.TryGetValue(name, out clip))
        {
            Resources.UnloadAsset(clip);
            _bgmClip.Remove(name);
        }
        else
        {
            Debug.LogError("BGM clip is not found.");
        }
    }

    /// <summary>
    /// BGMファイルを全アンロード
    /// </summary>
    public static void UnLoadAllBGMFile()
    {
        if (isShuttingDown) return;

        Instance._UnLoadAllBGMFile();
    }
    
    private void _UnLoadAllBGMFile()
    {
        if (_bgmClip == null) return;

        foreach (var bgm in _bgmClip)
        {
            Resources.UnloadAsset(bgm.Value);
        }
        // Cleared after the loop because removing entries while enumerating the dictionary would
        // throw.
        _bgmClip.Clear();
    }

    /// <summary>
    /// BGMを再生する
    /// </summary>
    /// <param name="isLoop">Loopするかどうか</param>
    public static void PlayBGM(bool isLoop)
    {
        if (isShuttingDown) return;

        Instance._PlayBGM(isLoop);
    }

    private void _PlayBGM(bool isLoop)
    {
        _bgmSource.loop = isLoop;
        _bgmLoop = isLoop;
        // Stop followed by Play restarts the clip even if it was already playing.
        _bgmSource.Stop();
        _bgmSource.Play();

        // Playing directly cancels any fade in or out that was running.
        _bgmFadeMode = FadeMode.NONE;
    }

    /// <summary>
    /// BGMを再生停止する
    /// </summary>
	public static void StopBGM()
    {
        if (isShuttingDown) return;

        Instance._StopBGM();
    }

    private void _StopBGM()
    {
        if (_bgmSource != null)
        {
            _bgmSource.Stop();
        }
    }

    /// <summary>
    /// BGM再生中がどうかを取得する
    /// </summary>
	/// <returns></returns>
	public static bool IsPlayBGM()
    {
        if (isShuttingDown) return false;

        return Instance._IsPlayBGM();
    }

    public static bool IsPlayBGM(string bgmFileName)
    {
        if (isShuttingDown) return false;

        return Instance._IsPlayBGM(bgmFileName);
    }

    private bool _IsPlayBGM()
    {
        if (_bgmSource != null)
        {
            return _bgmSource.isPlaying;
        }

        return false;
    }

    private bool _IsPlayBGM(string bgmFileName)
    {
        AudioClip clip;

        // True only when this name's loaded clip is the one on the source and the source is
        // playing.
        if (!_bgmClip.TryGetValue(bgmFileName, out clip))
        {
            return false;
        }

        if (_bgmSource != null && clip == _bgmSource.clip)
        {
            return _bgmSource.isPlaying;
        }

        return false;
    }

    public static void SetBGMVolume(float volume, float duration = 0.0f)
    {
        if (isShuttingDown) return;

        Instance._SetBGMVolume(volume, duration);
    }

    private void _SetBGMVolume(float volume, float duration = 0.0f)
    {
        // Stores the new base volume, then applies it immediately or, with a duration, through a
        // tween.
        _bgmVolume = volume;
        this.UpdateBGMVolume(_bgmVolume, duration);
    }

    public static void StopBGMFadeOut(float interval)
    {
        if (isShuttingDown) return;

        Instance._StopBGMFadeOut(interval);
    }

    private void _StopBGMFadeOut(float interval)
    {
        // Only arms the fade; Update lowers the volume each frame and stops the source once the
        // interval has passed.
        _bgmFadeInterval = interval;
        _bgmFadeStartTime = Time.time;
        _bgmFadeMode = FadeMode.FADE_OUT;
    }

    public static void PlayBGMFadeIn(bool isLoop, float interval)
    {
        if (isShuttingDown) return;

        Instance._PlayBGMFadeIn(isLoop, interval);
    }

    private void _PlayBGMFadeIn(bool isLoop, float interval)
    {
        _bgmFadeInterval = interval;
        _bgmFadeStartTime = Time.time;
        _bgmFadeMode = FadeMode.FADE_IN;

        // Playback starts only when nothing is playing, at volume zero so the first frame is
        // silent; a track already playing fades from zero up to _bgmVolume without restarting.
        if (!_IsPlayBGM())
        {
            _PlayBGM(isLoop);

            _bgmSource.volume = 0.0f;
        }
    }

    private void UpdateBGMVolume(float volume, float duration = 0.0f)
    {
        if (duration == 0.0f)
        {
            // Example: volume 0.8 with GLOBAL_BGM_VOLUME 0.5 sets the source to 0.4.
            _bgmSource.volume = volume * GLOBAL_BGM_VOLUME;
        }
        else
        {
            // A tween already running on this source is killed so two tweens do not drive its
            // volume at once.
            if (Holoville.HOTween.HOTween.IsTweening(_bgmSource))
            {
                Holoville.HOTween.HOTween.Kill(_bgmSource);
            };

            Holoville.HOTween.HOTween
            .To(_bgmSource, duration, new Holoville.HOTween.TweenParms().
            Prop("volume", volume * GLOBAL_BGM_VOLUME)
            );
        }
    }

    // SE読み込み
    public static void LoadSEGroup(string groupName, System.Action endAction = null)
    {
        if (isShuttingDown) return;

        Instance._LoadSEGroup(groupName, endAction);
    }
    private void _LoadSEGroup(string groupName, System.Action endAction = null)
    {
        if (!_isInit)
        {
            _reqSE.Add(groupName);
        }

        SoundGroup g;

        // A group already loaded completes synchronously, with endAction running before this
        // method returns; otherwise it runs later from the coroutine.
        if (_seGroup.TryGetValue(groupName, out g))
        {
            if (endAction != null)
            {
                endAction();
            }

            return;
        }

        StartCoroutine(_LoadSEProgress(groupName, endAction));
    }

    private System.Collections.IEnumerator _LoadSEProgress(string groupName, System.Action endAction)
    {
        // Groups known to AssetDataBaseManager come from an asset bundle that also carries a
        // _define text asset with their definition; other groups must already be in _define and
        // load from Resources.
        bool isAsset = MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(groupName);

        AssetBundle asset = null;
        if (isAsset)
        {
            if (!ResourceManager.IsAssetBundleLoaded(groupName))
            {
                Debug.LogWarning("#### SE Asset Load Start ->>>>>");

                // Starts the bundle load and then polls once per frame until ResourceManager
                // reports it loaded.
                ResourceManager.LoadAssetBundle(groupName, null, null);
                while (!ResourceManager.IsAssetBundleLoaded(groupName)) yield return 0;

                Debug.LogWarning("#### <<<<<<- SE Asset Load Complete");
            }

            asset = ResourceManager.GetAssetBundle(groupName);

            if (asset == null)
            {
                Debug.LogError("#### Asset not Found!!  groupName : " + groupName);

                if (endAction != null)
                {
                    endAction();
                }

                yield break;
            }

            TextAsset ta = asset.Contains("_define") ? asset.Load("_define", typeof(TextAsset)) as TextAsset : null;

            if (ta == null)
            {
                Debug.LogError("#### TextAsset not Found!!  groupName : " + groupName);

                if (endAction != null)
                {
                    endAction();
                }

                yield break;
            }

            string json = System.Text.Encoding.UTF8.GetString(ta.bytes);

            Debug.LogWarning("#### Sound Define : " + json);

            var define = JsonFx.Json.JsonReader.Deserialize<SoundDefine>(json);

            // The bundle's definition is merged into _define before the group is looked up below.
            AddDefine(define);
        }

        // If no definition has this group name, endAction still runs and nothing is stored.
        var se = _define.se.Find(x => x.groupName == groupName);

        if (se == null)
        {
            if (endAction != null)
            {
                endAction();
            }

            yield break;
        }

        Dictionary<string, AudioClip> dataMap = new Dictionary<string, AudioClip>();

        if (isAsset)
        {
            // Bundle clips are loaded by SE name and skipped when absent from the bundle;
            // Resources clips use the fileName at the same index as each name.
            for (int i = 0; i < se.name.Count; i++)
            {
                if (!asset.Contains(se.name[i]))
                {
                    continue;
                }

                var clip = asset.Load(se.name[i], typeof(AudioClip)) as AudioClip;

                if (clip == null)
                {
                    Debug.LogError("#### => Audio Clip Is Null!! :" + se.name[i]);
                }

                // A failed load still stores null under the name, so GetSoundEffect later returns
                // null without its not-found message. Names repeated within a group make
                // Dictionary.Add throw.
                dataMap.Add(se.name[i], clip);
            }
        }
        else
        {
            for (int i = 0; i < se.name.Count; i++)
            {
                var clip = Resources.Load(se.fileName[i], typeof(AudioClip)) as AudioClip;

                if (clip == null)
                {
                    Debug.LogError("#### => Audio Clip Is Null!! :" + se.name[i]);
                }

                dataMap.Add(se.name[i], clip);
            }
        }

        SoundGroup group = new SoundGroup(dataMap);

        // Two loads of the same group started before either finished both reach here; only the
        // first result is stored.
        if (!_seGroup.ContainsKey(groupName))
        {
            _seGroup.Add(groupName, group);
        }

        // endAction runs on every exit path of this coroutine, including failures, so it does not
        // by itself signal success.
        if (endAction != null)
        {
            endAction();
        }
    }

    // SE解放
    public static void UnLoadSEGroup(string groupName)
    {
        if (isShuttingDown) return;

        Instance._UnLoadSEGroup(groupName);
    }
    // SEグループをまとめて解放　※解放直前にSEを停止して解放します
    public static void UnLoadSEGroup(params string[] groupName)
    {
        // A null or empty list of names does nothing.
        if (isShuttingDown || groupName == null || groupName.Length <= 0)
        {
            return;
        }

        foreach (var str in groupName)
        {
            Instance._UnLoadSEGroup(str);
        }
    }
    private void _UnLoadSEGroup(string groupName)
    {
        if (_seGroup == null) return;

        // The asset bundle is unloaded before the loaded-group check, so this happens even when
        // the group was never registered.
        if (MonoBehaviourSingleton<AssetDataBaseManager>.Instance.IsAssetExist(groupName))
        {
            if (ResourceManager.IsAssetBundleLoaded(groupName))
            {
                ResourceManager.UnLoadAssetBundle(groupName);
            }
        }

        SoundGroup group;
        if (!_seGroup.TryGetValue(groupName, out group))
        {
            DebugManager.DrawDebugMessageBox("UnLoadSEGroup:指定されたSEグループが読み込まれていません", 5.0f);
            return;
        }

        if (_seObjectList == null) return;

        // Each layer holding a clip whose file name maps to an SE name in this group is stopped
        // and cleared before the group's clips are released.
        foreach (var seObj in _seObjectList)
        {
            if (seObj.AudioObject != null && seObj.AudioObject.clip != null)
            {
                if (group.IsContains(GetSENameByFileName(groupName, seObj.AudioObject.clip.name)))
                {
                    seObj.AudioObject.Stop();
                    seObj.AudioObject.clip = null;
                }
            }
        }

        group.ClipRelease();

        // After removal, PlaySE for this group returns -1 until the group is loaded again.
        _seGroup.Remove(groupName);
    }

    private void _UnLoadAllSEGroup()
    {
        if (_seGroup == null) return;

        // Iterates a copy of the keys because _UnLoadSEGroup removes entries from _seGroup.
        foreach (var name in new List<string>(_seGroup.Keys))
        {
            this._UnLoadSEGroup(name);
        }
    }

    public static float GetSELength(string group, string name)
    {
        return Instance._getSELength(group, name);
    }
    private float _getSELength(string group, string name)
    {
        SoundGroup g;

        // Returns 0 for an unknown group or name, and the clip's length in seconds otherwise.
        _seGroup.TryGetValue(group, out g);

        if (g == null || g.GetSoundEffect(name) == null)
        {
            return 0.0f;
        }

        return g.GetSoundEffect(name).length;
    }

    // SEを再生
    /// <summary>
	/// SEを再生する　…再生したSEのレイヤーを返します。
	/// </summary>	/// <param name="group">グループ名</param>	/// <param name="name">SE名</param>	/// <param name="layer">レイヤー</param>
	/// <param name="volume">音量</param>
	/// <param name="duplicationCheck">同時再生をチェックする</param>
    public static int PlaySE(string group, string name, int layer, float volume, bool duplicationCheck = false)
    {
        if (isShuttingDown) return 0;

        // Only this overload takes a volume; it is clamped to 0 through 2, and the other overloads
        // use 1.
        volume = Mathf.Clamp(volume, 0.0f, 2.0f);

        // The sound is placed at the main camera's position when one exists, or at the origin
        // otherwise.
        return Instance._PlaySE(group, name, layer, volume, (Camera.main != null) ? Camera.main.transform.position : Vector3.zero, duplicationCheck);
    }
    public static int PlaySE(string group, string name, bool duplicationCheck = false)
    {
        if (isShuttingDown) return 0;

        return Instance._PlaySE(group, name, -1, 1.0f, (Camera.main != null) ? Camera.main.transform.position : Vector3.zero, duplicationCheck);
    }
    public static int PlaySE(string group, string name, int layer, bool duplicationCheck = false)
    {
        if (isShuttingDown) return 0;

        return Instance._PlaySE(group, name, layer, 1.0f, (Camera.main != null) ? Camera.main.transform.position : Vector3.zero, duplicationCheck);
    }
    public static int PlaySE(string group, string name, Vector3 soundPosition, bool duplicationCheck = false)
    {
        if (isShuttingDown) return 0;

        return Instance._PlaySE(group, name, -1, 1.0f, soundPosition, duplicationCheck);
    }
    public static int PlaySE(string group, string name, int layer, Vector3 soundPosition, bool duplicationCheck = false)
    {
        if (isShuttingDown) return 0;

        return Instance._PlaySE(group, name, layer, 1.0f, soundPosition, duplicationCheck);
    }

    /// <summary>
    /// Returns -1 when the group is not loaded, a duplicate is refused or no automatic layer is
    /// free, and the layer used otherwise; the static wrappers return 0 while shutting down.
    /// </summary>
    private int _PlaySE(string group, string name, int layer, float volume, Vector3 soundPosition, bool duplicationCheck)
    {
        SoundGroup g;
        if (!_seGroup.TryGetValue(group, out g))
        {
            DebugManager.DrawDebugMessageBox("PlaySE:指定されたSEグループが読み込まれていません", 5.0f);
            return -1;
        }

        DebugManager.DrawDebugMessageBox("PlaySE:" + group + "-" + name, 3.0f);

        // ac is also the clip the duplicate check looks for: with duplicationCheck, a call is
        // refused when any of the sixteen layers is playing that same clip.
        var ac = g.GetSoundEffect(name);

        // 重複チェック
        if (duplicationCheck &&	// このチェックを行う場合
			    System.Array.Exists(_seObjectList, seo => seo.AudioObject.clip == ac && seo.AudioObject.isPlaying)	// 鳴ってたら
		    )
        {
            return -1;
        }

        // レイヤー番号自動取得
        if (layer == -1)
        {
            // Example: layers 0 to 2 playing and 3 idle gives layer 3; if 0 to 8 are all playing,
            // the loop breaks at i = 9 and nothing plays.
            for (int i = 0; i < _seObjectList.Length; i++)
            {
                if (i > SE_AUTO_LAYER_MAX)
                    break;	// 開放している最大レイヤ層までで行んどうしてなかったら諦める

                if (!(_seObjectList[i].AudioObject.isPlaying))
                {
                    layer = i;
                    break;
                }
            }

            if (layer == -1)
                return -1;	// 最大レイヤー層まで見たうえで空きレイヤー層がなかったら再生しない
        }

        // An explicit layer is used as given and replaces whatever that source was playing; it
        // must lie in 0 to 15 or the array index throws.
        AudioSource obj = _seObjectList[layer].AudioObject;

        obj.clip = ac;
        obj.loop = false;
        // Example: volume 2.0 from the clamping overload times GLOBAL_SE_VOLUME 0.5 gives 1.0;
        // setting Volume also writes the AudioSource.
        _seObjectList[layer].Volume = volume * GLOBAL_SE_VOLUME;
        obj.transform.position = soundPosition;

        obj.Play();

        return layer;
    }

    public static void StopSE(int layer)
    {
        if (isShuttingDown) return;

        Instance._StopSE(layer);
    }
    public static void StopSEAll()
    {
        if (isShuttingDown) return;

        Instance._StopSE();
    }

    private void _StopSE(int layer)
    {
        // The layer must lie in 0 to 15; no range check is made here.
        _seObjectList[layer].AudioObject.Stop();
    }

    private void _StopSE()
    {
        foreach (var se in _seObjectList)
        {
            if (se.AudioObject != null)
            {
                se.AudioObject.Stop();
            }
        }
    }

    public static bool IsPlaySE(int layer)
    {
        if (isShuttingDown) return false;

        return Instance._IsPlaySE(layer);
    }

    private bool _IsPlaySE(int layer)
    {
        return _seObjectList[layer].AudioObject.isPlaying;
    }

    public static void SetSEVolume(int layer, float volume)
    {
        if (isShuttingDown) return;

        Instance._SetSEVolume(layer, volume);
    }

    private void _SetSEVolume(int layer, float volume)
    {
        // Multiplies by the global SE value at call time, as PlaySE does.
        _seObjectList[layer].Volume = volume * GLOBAL_SE_VOLUME;
    }

    /// <summary>
    /// ローカルファイルの中にBGMがあるかどうかを調べる
    /// </summary>
    public static bool ExistLocalBGMFile(string bgmName)
    {
        if (isShuttingDown) return false;

        return Instance._ExistLocalBGMFile(bgmName);
    }

    private bool _ExistLocalBGMFile(string bgmName)
    {
        if (_define == null || !_isInit)
        {
            return false;
        }

        var bgm = _define.bgm.Find(one => one.name == bgmName);

        if (bgm == null)
        {
            return false;
        }

        // Loads the clip through Resources just to test for it; the clip is not added to _bgmClip.
        var clip = Resources.Load(bgm.fileName, typeof(AudioClip)) as AudioClip;
        return clip != null;
    }

    /// <summary>
    /// SoundDefineの中にBGMがあるかどうかを調べる
    /// </summary>
    public static bool ExistsBGM(string bgmName)
    {
        if (isShuttingDown) return false;

        return Instance._existsBGM(bgmName);
    }
    private bool _existsBGM(string bgmName)
    {
        if (_define == null || !_isInit)
        {
            return false;
        }

        // Checks only the definition, not whether the clip has been loaded.
        return _define.bgm.Exists(one => one.name == bgmName);
    }

    /// <summary>
    /// SE存在確認
    /// </summary>
    public static bool ExistsSE(string groupName, string seName)
    {
        if (isShuttingDown) return false;

        return Instance._existsSE(groupName, seName);
    }
    private bool _existsSE(string groupName, string seName)
    {
        if (_define == null || !_isInit)
        {
            return false;
        }

        // Searches the base and added definitions, so true can come back before the group itself
        // is loaded.
        return _define.se.Exists(one =>
        {
            if (one.groupName == groupName)
            {
                return one.name.Exists(se => se == seName);
            }

            return false;
        });
    }

    /// <summary>
    /// AssetBundle等で新規追加されたダウンロード用defineを追加する
    /// </summary>
    /// <param name="define"></param>
    public static void AddDefine(SoundDefine define)
    {
        // BGM
        if (define.bgm != null)
        {
            // Null entries are removed from the incoming lists themselves, so the caller's define
            // object is changed.
            define.bgm.RemoveAll(bgm => bgm == null);

            foreach (var bgm in define.bgm)
            {
                // Duplicates are detected by reference only; an entry with the same name but a
                // different object is appended, and later Find calls return the earlier one.
                if (Instance._define.bgm.Exists(obj => (object)obj == (object)bgm))
                {
                    continue; // 重複しているbgmは追加しない
                }

                Debug.Log("Add BGM!!    name:" + bgm.name + ", fileName:" + bgm.fileName);

                Instance._define.bgm.Add(bgm);
            }
        }

        // SE
        if (define.se != null)
        {
            define.se.RemoveAll(se => se == null);

            foreach (var se in define.se)
            {
                if (Instance._define.se.Exists(obj => (object)obj == (object)se))
                {
                    continue; // 重複しているseは追加しない
                }

                Instance._define.se.Add(se);
            }
        }
    }

    /// <summary>
    /// SEグループ実体情報クラス　SEマネージャー内からの下請けクラス　外部からはGetSeでのオーディオクリップ取得くらいしか想定していない
    /// </summary>
    private class SoundGroup
    {
        /// <summary>
        /// Clips of one group keyed by SE name; a value may be null when its load failed.
        /// </summary>
        private Dictionary<string, AudioClip> _dataMap;

		public SoundGroup(Dictionary<string, AudioClip> _dataMap)
		{
			this._dataMap = _dataMap;
		}
		
		public AudioClip GetSoundEffect(string name)
        {
            AudioClip clip;

            // An unknown name returns null after showing a debug message.
            if (!_dataMap.TryGetValue(name, out clip))
            {
                DebugManager.DrawDebugMessageBox("SoundEffect not found : " + name, 3.0f);
            }

            return clip;
        }

		public void ClipRelease()
		{
			foreach (var info in _dataMap)
			{
				Resources.UnloadAsset(info.Value);
			}

			// After Clear the group holds no clips, and the caller removes it from _seGroup.
			_dataMap.Clear();
		}

		public bool IsContains(string name)
        {
			AudioClip c;
			return (_dataMap.TryGetValue(name, out c));
        }
    }

    /// <summary>
    /// 再生待機中のSEのAudioSource実体を管理するクラス
    /// </summary>
    private class SoundEffectObject
    {
        /// <summary>
        /// Last volume given to the source, already multiplied by the global SE value.
        /// </summary>
        private float _volume;

        public SoundEffectObject()
        {
            AudioObject = null;
            _volume = 1;
        }

        public AudioSource AudioObject
        {
            get;
            set;
        }

        public float Volume
        {
            get
            {
                return _volume;
            }
            set
            {
                _volume = value;
                // AudioObject must be assigned before this setter runs, as Awake does right after
                // construction.
                AudioObject.volume = _volume;
            }
        }
    }

    /// <summary>
    /// BGMのフェードの状態
    /// </summary>
    private enum FadeMode
    {
        /// <summary>
        /// NONE leaves Update's computed volume at _bgmVolume; the other two interpolate it over
        /// _bgmFadeInterval.
        /// </summary>
        NONE = 0,
        FADE_OUT,
        FADE_IN,
    }
}
