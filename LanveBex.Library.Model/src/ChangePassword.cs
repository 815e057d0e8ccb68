namespace LanveBex.Library.Model
{
    /// <summary>
    /// Request body for changing the account password.
    /// </summary>
    public class ChangePassword
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
