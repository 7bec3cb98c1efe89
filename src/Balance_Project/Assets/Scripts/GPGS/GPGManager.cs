/*
 * Signs the player in with Google through the Google Sign-In plugin and reports the outcome to a
 * caller-supplied callback. Awake builds the shared configuration. Both sign-in methods apply it,
 * turn off game sign-in, request a server auth code, start sign-in and store the callback.
 * OnAuthenticationFinished then records the signed-in user in Player, invokes the callback once
 * and clears it. SignOut and OnDisconnect pass straight to the plugin.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Google;

/// <summary>
/// SingleTon<T> 클래스에서 싱글톤 생성 후 실행 (Awake에서 처리함) 
/// </summary>

public class GPGManager : SingleTon<GPGManager>
{
    private GoogleSignInConfiguration configuration;
    private GoogleSignInUser _player = null;
    private Action<bool> callback;

    private readonly string webClientId = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com";

    public GPGManager ()
    {
    }

    public string AuthserverCode { get; set; }
    public GoogleSignInUser Player { get { return _player; } }

    private void Awake ()
    {
        // Awake must run before either sign-in method; otherwise a null configuration is assigned
        // to GoogleSignIn.Configuration.
        configuration = new GoogleSignInConfiguration { WebClientId = webClientId, RequestIdToken = true };
    }

    public void InitGPG ()
    {
    }

    public void Check ()
    {
    }

    /// <summary>
    /// PC Android 계정 연동
    /// </summary>
    public void AccountGoogleBind (Action<bool> callback)
    {
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        GoogleSignIn.Configuration.RequestAuthCode = true;

        // Passing TaskScheduler.FromCurrentSynchronizationContext runs the continuation on the
        // calling thread's context, so the callback reaches Unity code on that context.
        GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnAuthenticationFinished, TaskScheduler.FromCurrentSynchronizationContext());
        this.callback = callback;
    }
    /// <summary>
    /// PC Android 계정 로그인
    /// </summary>
    public void AccountGoolgeLogin (Action<bool> callback)
    {
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        GoogleSignIn.Configuration.RequestAuthCode = true;
        GoogleSignIn.DefaultInstance.SignIn().ContinueWith(OnAuthenticationFinished, TaskScheduler.FromCurrentSynchronizationContext());
        this.callback = callback;
    }
    /// <summary>
    /// Faulted and canceled tasks both leave Player null and report false; only a completed task
    /// stores task.Result and reports true.
    /// </summary>
    internal void OnAuthenticationFinished (Task<GoogleSignInUser> task)
    {

        if (task.IsFaulted)
        {
            using (IEnumerator<System.Exception> enumerator =
                    task.Exception.InnerExceptions.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    GoogleSignIn.SignInException error =
                            (GoogleSignIn.SignInException)enumerator.Current;
                }
            }
            _player = null;
            callback(false);
            callback = null;
        }
        else if (task.IsCanceled)
        {
            _player = null;
            callback(false);
            callback = null;
        }
        else
        {
            _player = task.Result;
            callback(true);
            callback = null;
        }
    }

    public void SignOut ()
    {
        GoogleSignIn.DefaultInstance.SignOut();
    }

    public void OnDisconnect ()
    {
        GoogleSignIn.DefaultInstance.Disconnect();
    }
}
