/*
 * Share destinations, numbered zero to two in declaration order.
 */
namespace LanveBex.Library.Model
{
    public enum ShareTypeEnum
    {
        Email,
        Save,
        Evernote
    }
}
