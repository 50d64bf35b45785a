/*
 * Plain data object holding a user name, a password and two token strings.
 */
namespace Repartos.Models
{
    public class UserSession
    {
        public string userName { get; set; }

        public string Password { get; set; }

        public string access_token { get; set; }

        public string tokenSyglobal { get; set; }

    }
}
