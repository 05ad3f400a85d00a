/// <summary>
/// Which helper message the NPC shows next (MetaGame.NPChelperState, HelperMessages.StateMessage).
/// </summary>
public enum NPCHelperMsgState
{
    gameStarted,
    FirstRaceCompleted,
    SecondRaceCompleted,
    OutOfFuel,
    UnlockLambo,
    UnlockMuscleCar,
    UnlockTruck,
    UnlockWheele
}
