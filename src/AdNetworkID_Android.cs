/// <summary>
/// The game's ad network IDs. The publisher ID is a placeholder: the account's own ID goes in its place.
/// </summary>
public static class AdNetworkID_Android
{
    public const string HEYZAP_PUBLISHER_ID = "HEYZAP_PUBLISHER_ID_PLACEHOLDER";
}
