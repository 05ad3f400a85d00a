/*
 * Shows fuel by making the first Fuel sprites opaque and the rest transparent; with Fuel 3 and
 * five sprites, the last two are hidden.
 */
using UnityEngine;

public class DisplayFuel : MonoBehaviour {

    [SerializeField]
    private tk2dSprite[] ChargeSprites;

    public void UpdateChargeSpriteColors()
    {
        for (int i = 0; i < ChargeSprites.Length; i++)
        {
            Color color = ChargeSprites[i].color;

            if (i >= MetaGame.instance.Fuel)
            {
                color.a = 0;
            }
            else
            {
                color.a = 1;
            }

            ChargeSprites[i].color = color;
        }
    }
}
