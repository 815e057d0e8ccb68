/*
 * Menu command identifiers, where GettingStarted is the only member and has value zero.
 */
namespace LanveBex.Library.Model
{
    public enum MenuCommandEnum
    {
        GettingStarted
    }
}
