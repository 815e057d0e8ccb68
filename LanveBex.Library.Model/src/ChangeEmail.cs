/*
 * Carries the current password and a new email with its confirmation, all plain strings.
 */
namespace LanveBex.Library.Model
{
    public class ChangeEmail
    {
        public string CurrentPassword { get; set; }
        public string NewEmail { get; set; }
        public string ConfirmEmail { get; set; }
    }
}
