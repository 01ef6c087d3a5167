/// <summary>
/// Groups eight achievement identifier strings as compile-time constants, so code that unlocks or
/// reports an achievement refers to a named field instead of repeating the literal text.
/// </summary>
public static class GPGSIds {
    public const string achievement_restless_patient = "ACHIEVEMENT_ID_RESTLESS_PATIENT";
    public const string achievement_the_flash = "ACHIEVEMENT_ID_THE_FLASH";
    public const string achievement_dark_corners = "ACHIEVEMENT_ID_DARK_CORNERS";
    public const string achievement_art_of_nightmares = "ACHIEVEMENT_ID_ART_OF_NIGHTMARES";
    public const string achievement_explorer = "ACHIEVEMENT_ID_EXPLORER";
    public const string achievement_safety_first = "ACHIEVEMENT_ID_SAFETY_FIRST";
    public const string achievement_destroyer = "ACHIEVEMENT_ID_DESTROYER";
    public const string achievement_cautious = "ACHIEVEMENT_ID_CAUTIOUS";
}
