/*
 * Displays a barrier's current and maximum life, read from guardHp and guardMaxHp in the temporary
 * quest status. Start caches the two number widgets and deactivates every child. Show activates
 * the children, copies both values and makes every sprite opaque; Hide only fades them out.
 * CountDown tweens the current number to the latest guardHp and hides the display once that value
 * is zero or less, while isShow stops Show and Hide from repeating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameBarrierLifeContainer : MonoBehaviour {
    UIDrawNumber currentNumber;
    UIDrawNumber maxNumber;

    IList<UISprite> spriteList;

    Holoville.HOTween.Sequence countDownSequence;

    bool isShow;

    /// <summary>
    /// Finds the child by name on first use and caches it, so either getter works even before
    /// Start.
    /// </summary>
    private UIDrawNumber GetMaxNumber()
    {
        if (maxNumber == null)
        {
            maxNumber = this.transform.FindChild("MaxNumber").GetComponent<UIDrawNumber>();
        }
        Debug.LogWarning(maxNumber);
        return maxNumber;
    }
    private UIDrawNumber GetCurrentNumber()
    {
        if (currentNumber == null)
        {
            currentNumber = this.transform.FindChild("CurrentNumber").GetComponent<UIDrawNumber>();
        }
        Debug.LogWarning(currentNumber);
        return currentNumber;
    }

    void Start () {
        GetMaxNumber();
        GetCurrentNumber();

        isShow = false;

        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing isShow makes Show run again, refreshing both numbers even when the display is
    /// already visible.
    /// </summary>
    public void GenerateBarrierLife()
    {
        isShow = false;
        Show();
    }
	
    public void Show()
    {
        if (isShow == true)
        {
            return;
        }

        isShow = true;
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(true);
        }

        GetMaxNumber()._number = GameInGameDataManager.GetTempQuestStatus().guardMaxHp;
        GetCurrentNumber()._number = GameInGameDataManager.GetTempQuestStatus().guardHp;

        spriteList = this.GetComponentsInChildren<UISprite>(true);

        foreach (UISprite sprite in spriteList)
        {
            // Full alpha undoes the fade of an earlier Hide, which leaves the children active.
            sprite.alpha = 1.0f;
        }
    }

    public void Hide()
    {
        if (isShow == false)
        {
            return;
        }

        isShow = false;
        float alpha = 0.0f;
        float time = 0.2f;

        spriteList = this.GetComponentsInChildren<UISprite>(true);

        foreach (UISprite sprite in spriteList)
        {
            Holoville.HOTween.HOTween.To(sprite, time,
                new Holoville.HOTween.TweenParms().Prop("alpha", alpha)
            );
        }
    }

    public void CountDown()
    {
        // Any running countdown is killed first, so only one tween drives the current number.
        if (countDownSequence != null)
        {
            countDownSequence.Pause();
            countDownSequence.Kill();
        }

        // Captured now, so the completion check uses the tween's target value rather than a later
        // one.
        int currentBarrierLife = GameInGameDataManager.GetTempQuestStatus().guardHp;

        countDownSequence = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(() =>
        {
            if (currentBarrierLife <= 0)
            {
                // Setting isShow first lets Hide's guard pass even if the display was never shown
                // or is already hidden.
                isShow = true;
                Hide();
            }
        }));
        // Tweens from the displayed number to the new life over 0.3 s; going from 5 to 3 passes
        // through 4.
        countDownSequence.Append(Holoville.HOTween.HOTween.To(GetCurrentNumber(), 0.3f,
            new Holoville.HOTween.TweenParms()
            .Prop("_number", currentBarrierLife).Ease(Holoville.HOTween.EaseType.Linear)
        ));
        countDownSequence.Play();
    }
}
