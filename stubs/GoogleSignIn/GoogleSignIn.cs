// Stand-in for Google Sign-In's GoogleSignIn: signs in, a frame later, the local account named by the setting SIGNIN_ACCOUNT (default "player1").
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

namespace Google
{
    public class GoogleSignIn
    {
        public static GoogleSignInConfiguration Configuration { get; set; } = new GoogleSignInConfiguration();
        public static GoogleSignIn DefaultInstance { get; } = new GoogleSignIn();

        // The account comes back a frame later, handed over on the main thread (as the plugin's helper object does).
        public Task<GoogleSignInUser> SignIn()
        {
            string account = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
            if (string.IsNullOrEmpty(account)) account = "player1";
            var user = new GoogleSignInUser
            {
                UserId = account,
                DisplayName = account,
                Email = account + "@local",
                AuthCode = Configuration.RequestAuthCode ? "auth-" + account : null,
            };
            var result = new TaskCompletionSource<GoogleSignInUser>();
            new GameObject("~GoogleSignIn").AddComponent<SignInHelper>().Done = () => result.SetResult(user);
            return result.Task;
        }

        class SignInHelper : MonoBehaviour
        {
            public Action Done;

            IEnumerator Start()
            {
                yield return new WaitForEndOfFrame();
                Done();
                Destroy(gameObject);
            }
        }

        public void SignOut() { }
        public void Disconnect() { }

        public class SignInException : Exception
        {
        }
    }
}
