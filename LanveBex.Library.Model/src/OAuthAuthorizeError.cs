/*
 * Authorization error payload holding one lowercase-named solution string.
 */
namespace LanveBex.Library.Model
{
    public class OAuthAuthorizeError
    {
        public string solution { get; set; }
    }
}
