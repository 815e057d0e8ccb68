/*
 * Keys for stored settings, whose members take the values zero to five in declaration order.
 */
namespace LanveBex.Library.Model
{
    public enum SettingsEnum
    {
        AccessToken,
        GettingStartedDisplayed,
        RefreshToken,
        AccessTokenExpiry,
        RefreshTokenExpiry,
        Username
    }
}
