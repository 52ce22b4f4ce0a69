/// <summary>
/// Build settings.
/// </summary>
public static class Config
{
    /// <summary>The store's public key for checking purchases; it is not part of these files.</summary>
    public const string inappAndroidKeyHash = "";
}
