/// <summary>
/// The game's languages, with the values of User.Languages (compared with MetaGame.LanguageSelected).
/// </summary>
public enum eLanguages
{
    English = User.Languages.English,
    Arabic = User.Languages.Arabic
}
