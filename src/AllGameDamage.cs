/*
 * Groups tunable damage and knockback ranges for gloves, explosives and other sources into one
 * asset, each stored as a RangeValue. RangeValue draws random floats between LowBound and
 * HighBound through Unity's Random.Range. It either caches one draw in Value or produces a new
 * draw on every float conversion.
 */
using UnityEngine;

public class AllGameDamage : ScriptableObject 
{
    public GlovesList Gloves;
    public ExplosivesList Explosives;
    public OtherList Other;

    [System.Serializable]
    public class GlovesList
    {
        /// <summary>
        /// There are three glove tiers by default; with equal bounds such as (10, 10), every draw
        /// gives exactly that number.
        /// </summary>
        public GloveData[] Tiers = new GloveData[3];

        [System.Serializable]
        public class GloveData
        {
            public RangeValue Damage = new RangeValue(10, 10);
            public RangeValue KnockbackForce = new RangeValue(2200, 2200);
        }
    }

    [System.Serializable]
    public class ExplosivesList
    {
        public RangeValue Barrel = new RangeValue(0, 100);
        public RangeValue Mine = new RangeValue(0, 100);
        public RangeValue SeaMine = new RangeValue(0, 100);
        public RangeValue HalfBomb = new RangeValue(0, 100);
        public RangeValue Bomb = new RangeValue(0, 100);
    }

    [System.Serializable]
    public class OtherList
    {
        public RangeValue FallDamage = new RangeValue(0, 100);
        public RangeValue SwingDamage = new RangeValue(0, 100);
    }
}

[System.Serializable]
public class RangeValue
{
    [SerializeField]
    Vector2 limit;
    // members
    public float LowBound = 0;

    public float HighBound = 1;
    /// <summary>
    /// Holds the cached draw, filled on the first read of Value or by UpdateCurrentValue, and kept
    /// until a re-roll or the setter replaces it.
    /// </summary>
    float _Value;
    bool isGenerated = false;

    /// <summary>
    /// The field initializers run before this body, so limit starts as (0, 1).
    /// </summary>
    public RangeValue()
    {
        limit.x = LowBound;
        limit.y = HighBound;
    }

    public RangeValue(float low, float high)
    {
        LowBound = low;
        limit.x = LowBound;
        HighBound = high;
        limit.y = HighBound;

    }
    /// <summary>
    /// Unlike the two-argument form, this one sets limit independently of the draw bounds.
    /// </summary>
    public RangeValue(float low, float high, float lowlimit, float highlimit)
    {
        LowBound = low;
        limit.x = lowlimit;
        HighBound = high;
        limit.y = highlimit;

    }

    // properties
    public float Value
    {
        get
        {
            // The first read rolls once; later reads return the same number until
            // UpdateCurrentValue is called.
            if (!isGenerated)
                UpdateCurrentValue();
            return _Value;
        }
        set
        {
            _Value = value;
            isGenerated = true;
        }
    }

    public float RandomValue
    {
        // Float ranges include both bounds, so (0, 100) can return exactly 0 or 100.
        get
        { return Random.Range(LowBound, HighBound); }
    }

    public float UpdateCurrentValue()
    {
        _Value = RandomValue;
        isGenerated = true;
        return _Value;
    }

    /// <summary>
    /// Each conversion rolls anew and bypasses the cached Value, so two uses of the same RangeValue
    /// as a float can differ.
    /// </summary>
    public static implicit operator float(RangeValue value)
    {
        return value.RandomValue;
    }
    public static implicit operator Vector2(RangeValue value)
    {
        return new Vector2(value.LowBound, value.HighBound);
    }
}
