/// <summary>
/// What ends a garage tutorial step (TutorialInstruction.ExitEvent).
/// </summary>
public enum EExitEvent
{
    Next,
    BackButton,
    BackToMain,
    OptionMenu,
    CustomizationMenu,
    PerformanceMenu,
    RaceMenu,
    ChallengesMenu,
    LeaderboardMenu,
    StoreMenu,
    FuelMenu,
    FacebookSignIn
}
