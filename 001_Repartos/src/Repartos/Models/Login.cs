/*
 * Credential body whose grant_type defaults to the OAuth 2.0 password grant.
 */
namespace Repartos.Models
{
    public class Login
    {
        public string username { get; set; }
        public string password { get; set; }
        public string grant_type { get; set; } = "password";
    }
}
