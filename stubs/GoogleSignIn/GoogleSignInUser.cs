// Stand-in for Google Sign-In's GoogleSignInUser: the signed-in account.
namespace Google
{
    /// <summary>
    /// The plugin's class also carries IdToken, ImageUrl and name parts.
    /// </summary>
    public class GoogleSignInUser
    {
        public string UserId { get; internal set; }
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
        public string AuthCode { get; internal set; }
    }
}
