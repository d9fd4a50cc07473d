/*
 * Renders an integer as digit sprites named by a shared prefix plus a digit, moving the base
 * transform to one of two stored positions by digit count.
 */
using System;
using UnityEngine;

// 数値表現をスプライトにするクラス
[Serializable]
class SpriteIntNumber2
{
    [SerializeField]
    public Transform baseTrans;
    [SerializeField]
    public UISprite number1;
    [SerializeField]
    public UISprite number2;

    [SerializeField]
    public Vector3 baseCenterPos = Vector3.zero;
    [SerializeField]
    public Vector3 baseRightPos = Vector3.zero;

    [SerializeField]
    public string baseSpritePrefix = string.Empty;

    public void UpdateNumber(int gachaValue)
    {
        // Example: 37 names number1 prefix+"3" and number2 prefix+"7"; from 100 up, number1 gets a
        // multi-digit quotient.
        if (gachaValue >= 10)
        {
            this.baseTrans.localPosition = baseCenterPos;
            this.number1.spriteName = this.baseSpritePrefix + (gachaValue / 10);
            this.number2.spriteName = this.baseSpritePrefix + (gachaValue % 10);
            this.number1.gameObject.SetActive(true);
            this.number2.gameObject.SetActive(true);
        }
        else
        {
            // Only number1 shows here, at the right-hand position; number2 is hidden.
            this.baseTrans.localPosition = baseRightPos;
            this.number1.spriteName = this.baseSpritePrefix + (gachaValue);
            this.number1.gameObject.SetActive(true);
            this.number2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Colours number2 even while hidden, so it matches once shown.
    /// </summary>
    public void SetColor(Color numbmerColor)
    {
        this.number1.color = numbmerColor;
        this.number2.color = numbmerColor;
    }

}
