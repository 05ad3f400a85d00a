/*
 * Stores reward tuning in one asset: experience amounts, coin and diamond bonuses, MVP and
 * untouchable rewards, and a table of supply drops. Besides plain values, it offers a weighted
 * random choice among supply drops and a random integer range helper.
 */
using UnityEngine;
using System;

public class MetaScriptableObject : ScriptableObject
{
    public ExperienceContainer Experience;
    public CoinsContainer Coins;
    public DiamondsContainer Diamonds;
    public SupplyDropContainer SupplyDrop;

    public float MVP_DamageThreshold = 250f;
    public int MVP_SilverReward = 1;

    public int Untouchable_GoldReward = 5;

    [Serializable]
    public class ExperienceContainer
    {
        public float PerfectShiftXP;
        public float DragJumpFirstXP;
        public float CarsLastHitXP;
        public float LastCarStandingXP;
        public float XP_PerCoin;
        public float XP_PerDamageDealt;
    }

    [Serializable]
    public class CoinsContainer
    {
        public int DragRaceCoin = 1;
    }

    [Serializable]
    public class DiamondsContainer
    {
        public int MVPDiamondBonus = 1;
    }

    [Serializable]
    public class SupplyDropContainer
    {
        [Serializable]
        public class SupplyDrop
        {
            public SupplyDropType DropType;
            public float Amount;
            public string PackName = "pack";
            public float Chance = 0.15f;
        }
        public SupplyDrop[] Drops;

        /// <summary>
        /// Makes a weighted pick: each drop's Chance is its weight, so the chances need not sum to
        /// 1. With chances 0.15 and 0.35, the total is 0.5. A Random.value of 0.6 then gives a roll
        /// of 0.3, which skips the first drop (0.3 ≥ 0.15), falls to 0.15 and lands on the second.
        /// </summary>
        public SupplyDrop GetSupplyDropBasedOnChance()
        {
            float cumulatedChance = 0;
            for (int i = 0; i < Drops.Length; i++)
                cumulatedChance += Drops[i].Chance;

            float roll = UnityEngine.Random.value * cumulatedChance;

            for (int i = 0; i < Drops.Length; i++)
            {
                if (roll < Drops[i].Chance)
                    return Drops[i];
                roll -= Drops[i].Chance;
            }

            // Reached when the roll equals the total (Random.value can return 1) or when every
            // chance is zero.
            return Drops[0];
        }
    }

    [Serializable]
    public class MinMaxInt
    {
        public int Min;
        public int Max = 10;

        public int GetRandomValue()
        {
            // The integer overload excludes Max, so the defaults 0 and 10 give 0 through 9.
            return UnityEngine.Random.Range(Min, Max);
        }
    }


}
