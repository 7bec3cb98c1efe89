// Stand-in for Google Sign-In's GoogleSignInConfiguration: what a sign-in asks for.
namespace Google
{
    /// <summary>
    /// This has fewer fields than the plugin's class, which also has RequestEmail and
    /// RequestProfile.
    /// </summary>
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken;
        public bool UseGameSignIn;
        public bool RequestAuthCode;
    }
}
