/*
 * Shows one resource row: a name plus a quantity, either as a colored-dot "Quantity:" line or,
 * through the two-argument Initialize, as a prestige multiplier. SetColor restyles the background,
 * border and both texts together.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class JobSimplifiedView : MonoBehaviour
{
    private const string NO_PRESTIGE_TEXT = "None";

    public Text resourceName;
    public Text resourceQuantity;
    public Image colorDot;
    public Image bgImage;
    public Image borderImage;

    public void Initialize(string name, float quantity, Color textColor)
    {
        resourceName.text = name;
        colorDot.color = textColor;
        resourceQuantity.text = "Quantity: " + quantity;
    }

    public void Initialize(string name, float quantity)
    {
        resourceName.text = name;
        PrestigeUpdateView(quantity);
    }

    public void UpdateView(float quantity)
    {
        resourceQuantity.text = "Quantity: " + quantity;
    }

    public void PrestigeUpdateView(float quantity)
    {
        // Values of 1 or below read as no prestige. Larger values are rounded to three decimals
        // with an "x", so 1.23456 shows "1.235x".
        if (quantity <= 1)
        {
            resourceQuantity.text = NO_PRESTIGE_TEXT;
        }
        else
        {
            resourceQuantity.text = Math.Round(quantity, 3) + "x";
        }
    }

    public void SetColor(Color textColor, Color bgColor, Color borderColor)
    {
        bgImage.color = bgColor;
        borderImage.color = borderColor;
        resourceName.color = textColor;
        resourceQuantity.color = textColor;
    }
}
