/*
 * Tracks per-key combo thresholds for a healing bonus and a critical bonus, and acts when the
 * player's combo count is a positive multiple of a threshold. SetRecoverFlag stores a threshold
 * and an HP ratio under one key and raises the recover flag; SetCriticalFlag stores a critical
 * threshold and sets IsCritical. ComboBonus then heals by a fraction of max HP, spacing heals 0.05
 * s apart, or turns on the shared critical mode. The dictionaries are created on first access, so
 * every getter returns a usable dictionary whether Awake or a setter runs first.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameInGameComboManager : MonoBehaviour {
    private bool isRecover;
    /// <summary>
    /// Key to combo interval; a value of zero or below means no recover bonus for that key.
    /// </summary>
    private Dictionary<int, int> recoverCountDic;
    /// <summary>
    /// Same keys as recoverCountDic, holding the fraction of max HP to heal.
    /// </summary>
    private Dictionary<int, float> recoverRatioDic;

    private bool isCritical;
    private Dictionary<int, int> criticalCountDic;

    public GameInGameComboManager() {
    }

    public void SetRecoverFlag(int keyIndex, int checkCnt, float ratio) {
        this.isRecover = true;
        GetRecoverCountDic()[keyIndex] = checkCnt;
        GetRecoverRatioDic()[keyIndex] = ratio;
    }

    public void ResetRecoverFlag() {
        // Only the flag is cleared; stored thresholds and ratios remain and fire again once any
        // later SetRecoverFlag raises the flag.
        this.isRecover = false;
    }

	public bool IsCritical { get; private set; }

    public void ResetCriticalFlag() {
        IsCritical = false;
        // Zero counts are skipped by ComboBonus, so this disables keys 0 up to the princess count
        // minus one, while other keys keep their values.
        for (var i = 0; i < GameNGUIManager.GetPrincessCount(); i++) {
            GetCriticalCountDic()[i] = 0;
        }
    }

    public void SetCriticalFlag(bool flag, int keyIndex, int checkCnt) {
        
        Debug.Log("<color=yellow> SetCriticalFlag : " + flag +" : " + keyIndex + " : " + checkCnt + "</color>");
		// Passing false turns off the critical check for every key, not just keyIndex.
		IsCritical = flag;
        GetCriticalCountDic()[keyIndex] = checkCnt;
        foreach(var value in GetCriticalCountDic().Values ){
            Debug.Log("<color=yellow>SetCriticalFlag value"+ value + "</color>");
        }
    }

    private void Awake(){
        this.isRecover = false;
        this.GetRecoverCountDic();
        this.GetRecoverRatioDic();
        IsCritical = false;
        this.GetCriticalCountDic();
    }

    private int GetNowCombo() {
        return GameInGameDataManager.GetPlayerData().GetComboCount();
    }

    public bool ComboCountBonusCheck(int check) {
        var isRet = false;
        // The check > 0 test also prevents a modulo by zero; for example, combo 10 with check 5
        // gives true, and combo 12 gives false.
        if (GetNowCombo() > 0 && check > 0 && GetNowCombo() % check == 0) {
            isRet = true;
        }
        return isRet;
    }
    
    private void ComboBonus() {
        //回復チェック
        if (isRecover) {
            // Counts only heals that fire, so the first heal runs at once and the second after
            // 0.05 s.
            var recoverCounter = 0;
            foreach (var recoverData in GetRecoverCountDic()) {
                // 0以下は設定無し
                if (recoverData.Value <= 0) {
                    continue;
                }
                if (ComboCountBonusCheck(recoverData.Value)
                ) {
                    // SetRecoverFlag always writes both dictionaries for a key, so this lookup
                    // finds the ratio.
                    Recover(recoverCounter, GetRecoverRatioDic()[recoverData.Key]);
                    recoverCounter++;
                }
            }
        }
        //クリティカルチェック
        if (IsCritical) {
            foreach (var data in GetCriticalCountDic()) {
                // 0以下は設定無し
                if (data.Value <= 0) {
                    continue;
                }
                if (ComboCountBonusCheck(data.Value)
                ) {
                    // Only switches the mode on; nothing here switches it off.
                    GameCommonStatus.IsCriticalMode = true;
                }
            }
        }
    }

    private void Recover(int index, float recoverRatio) {
        Delayed.Execute(()
            => _Recover(recoverRatio)
            , index * 0.05f);
    }

    private void _Recover(float recoverRatio) {
        Debug.LogWarning("recoverRatio: " + recoverRatio + " Recover: " + Mathf.RoundToInt(GetMaxHP() * recoverRatio));
        // For example, max HP 1000 and ratio 0.25 pass 250.
        GameInGameDataManager.PlayerHP(Mathf.RoundToInt(GetMaxHP() * recoverRatio));
        GameNGUIManager.SetPlayerHP(GetHP(), GetMaxHP(), true);
        GameNGUIManager.SetPlayerHPDelay(0);
        Vector3 pos = GameCommonReference.PlayerTransform.position;
        // Places the heal effect one unit above the player.
        ++pos.y;
        string typeName = "C";
        string effectName = "FxHeal_" + typeName;
        GameCommonAnimation.GetEffectPool(effectName, GameCommonReference.FxSkillPath
                , GameCommonReference.PlayerTransform.gameObject)
                .PlayEffect(pos, 0f, 0.1f);

        SoundManager.PlaySE("Game", "player_recover", false);
    }

    private int GetHP() {
        return GameInGameDataManager.GetPlayerData().GetPlayerHp();
    }

    private int GetMaxHP() {
        return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
    }

    private Dictionary<int, int> GetRecoverCountDic() {
        if (recoverCountDic == null) {
            recoverCountDic = new Dictionary<int, int>();
        }
        return recoverCountDic;
    }

    private Dictionary<int, float> GetRecoverRatioDic() {
        if (recoverRatioDic == null) {
            recoverRatioDic = new Dictionary<int, float>();
        }
        return recoverRatioDic;
    }

    public int GetCriticalCountValue(int key) {
        var value = 0;
        // A missing key leaves value at 0, which ComboBonus treats as unset.
        GetCriticalCountDic().TryGetValue(key, out value);
        return value;
    }

    private Dictionary<int, int> GetCriticalCountDic() {
        if (criticalCountDic == null) {
            criticalCountDic = new Dictionary<int, int>();
        }
        return criticalCountDic;
    }
}
