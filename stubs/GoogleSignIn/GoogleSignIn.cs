// Stand-in for Google Sign-In's GoogleSignIn: signs in at once the local account named by the setting SIGNIN_ACCOUNT (default "player1").
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration { get; set; } = new GoogleSignInConfiguration();
        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();

        public Task<GoogleSignInUser> SignIn()
        {
            string account = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
            if (string.IsNullOrEmpty(account)) account = "player1";
            return Task.FromResult(new GoogleSignInUser
            {
                UserId = account,
                DisplayName = account,
                Email = account + "@local",
                AuthCode = Configuration.RequestAuthCode ? "auth-" + account : null,
            });
        }

        public void SignOut() { }
        public void Disconnect() { }

        public class SignInException : Exception
        {
        }
    }
}
