/*
 * Groups garage colliders for assignment in the inspector. GarageTutorialManager reads every
 * public field here by reflection, so any Collider field added joins its disable and enable set,
 * and each element of AdditionalColliders is added individually.
 */
using UnityEngine;
using System;

[Serializable]
public class GarageLocationsColliders  {

    public Collider PerformaceCollider;
    public Collider OptionCollider;
    public Collider RaceCollider;
    public Collider CustomizationCollider;
    public Collider ChallengesCollider;
    public Collider LeaderboardCollider;
    public Collider StoreMenuCollider;
    public Collider FuelMenuCollider;
    public Collider BackButtonCollider;
    public Collider StatsMenuCollider;
    public Collider CreditMenuCollider;
    public Collider[] AdditionalColliders;
}

/// <summary>
/// Holds the same named colliders, without the AdditionalColliders array.
/// </summary>
[Serializable]
public class TestGarage
{
    public Collider PerformaceCollider;
    public Collider OptionCollider;
    public Collider RaceCollider;
    public Collider CustomizationCollider;
    public Collider ChallengesCollider;
    public Collider LeaderboardCollider;
    public Collider StoreMenuCollider;
    public Collider FuelMenuCollider;
    public Collider BackButtonCollider;
    public Collider StatsMenuCollider;
    public Collider CreditMenuCollider;
}
