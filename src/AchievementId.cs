/// <summary>
/// The achievements' ids: each is the index of its achievement in AchievementInfo.AllAchievements.
/// </summary>
public static class AchievementId
{
    /// <summary>
    /// Values run from 0 to 16 with no gaps or repeats. Being compile-time constants, they are
    /// copied into callers, so other assemblies keep the old numbers after a change until rebuilt.
    /// </summary>
    public const int JetPack = 0;
    public const int SpeedDemon = 1;
    public const int HighSpeedChase = 2;
    public const int ForwardisBetter = 3;
    public const int DadsGoodWhisky = 4;
    public const int HighwayToHell = 5;
    public const int Punisher = 6;
    public const int CrateDestroyer = 7;
    public const int SpanishInquisitionCar = 8;
    public const int SupremeBeing = 9;
    public const int MakeItTurbo = 10;
    public const int FiftyShadesOfSilver = 11;
    public const int CannonFodder = 12;
    public const int ThickHead = 13;
    public const int SneakyB = 14;
    public const int Deadeye = 15;
    public const int TheArcade = 16;
}
