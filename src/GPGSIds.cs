// This file is auto-generated. Order of IDs is not guaranteed.
public static class GPGSIds {
    /// <summary>
    /// The achievement id is read from this constant at its point of use.
    /// </summary>
    public const string achievement_first_login = "ACHIEVEMENT_ID_PLACEHOLDER";
}
