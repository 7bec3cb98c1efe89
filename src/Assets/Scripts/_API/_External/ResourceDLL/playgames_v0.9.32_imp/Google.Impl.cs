namespace Google
{
	/// <summary>
	/// A read-only view of an asynchronous result; with no setters here, its state can change only
	/// inside the implementation.
	/// </summary>
	internal interface FutureAPIImpl<T>
	{
		bool Pending { get; }

		/// <summary>
		/// SuccessCached (-1) and Success (0) both mean signed in, and ApiNotConnected (1) is
		/// documented as a sign-in too, so testing for Success alone misses the other two. Error is
		/// 9.
		/// </summary>
		GoogleSignInStatusCode Status { get; }

		T Result { get; }
	}

	/// <summary>
	/// The result of a <see cref="ISignInImpl.SignIn"/> or <see cref="ISignInImpl.SignInSilently()"/> operation.
	/// </summary>
	public enum GoogleSignInStatusCode
	{
		/// <summary>
		/// Successfully signed in using info previously stored on device. This code is only returned by <see
		/// cref="ISignInImpl.SignInSilently()"/> if the user had previously signed in and the system was able to
		/// recover due to info stored from that previous sign-in.
		/// </summary>
		SuccessCached = -1,

		/// <summary>
		/// Successfully signed in with no errors.
		/// </summary>
		Success,

		/// <summary>
		/// Successfully signed in.
		/// <para>
		/// This indicates the API was not connected to Google Play Games at the beginning of the operation, but
		/// attempting to sign in resulted in connecting. This case can impact performance because the results must
		/// include the required information to create game sessions. Applications should make a best effort to connect
		/// the API at the beginning of an application session.
		/// </para>
		/// </summary>
		ApiNotConnected,

		/// <summary>
		/// Canceled by user interaction.
		/// </summary>
		Canceled,

		/// <summary>
		/// Interrupted (application did not have a chance to finish).
		/// </summary>
		Interrupted,

		/// <summary>
		/// Invalid app configuration such as mismatched client IDs.
		/// </summary>
		InvalidAccount,

		/// <summary>
		/// Network took too long.
		/// </summary>
		Timeout,

		/// <summary>
		/// Developer config is incorrect.
		/// </summary>
		DeveloperError,

		/// <summary>
		/// Internal error.
		/// </summary>
		InternalError,

		/// <summary>
		/// Failed to access network. Usually a sign of a network connectivity issue.
		/// </summary>
		NetworkError,

		/// <summary>
		/// Generic error.
		/// </summary>
		Error,
	}

	/// <summary>
	/// Implementation of all sign in related methods.
	/// </summary>
	internal interface ISignInImpl
	{
		/// <summary>
		/// Signs the the currently logged in user automatically.
		/// <para>
		/// This method can be called on startup to detect if the user has previously signed in to the game by
		/// selecting the sign-in button. If a user was previously signed in, they are automatically signed in
		/// transparently. Otherwise, the operation returns a 4xx error code.
		/// </para>
		/// <para>
		/// The largest benefit to calling this API on startup is to maintain leaderboard scores and achievements.
		/// If the user was previously signed in, calling this method allows them to seamlessly transition from
		/// not being signed in to signed in state.
		/// </para>
		/// <para>
		/// It is strongly recommended to hide the sign-in button upon successful sign in. Once the app knows that the
		/// user has already signed in, it is better to not prompt the user to sign in explicitly.
		/// </para>
		/// </summary>
		Future<GoogleSignInUser> SignInSilently();

		/// <summary>
		/// Signs the user in.
		/// 
		/// This method returns the user if the sign in process was successful and otherwise will return an
		/// error condition which may include user interface to resolve.
		/// </summary>
		Future<GoogleSignInUser> SignIn();

		/// <summary>
		/// Sets a value indicating whether debug logging should be enabled in Google Play games. This method is
		/// provided to assist with diagnosing issues which occur, it is disabled by default.
		/// </summary>
		/// <param name='flag'><c>true</c> to enable logging, or <c>false</c> to disable.</param>
		void EnableDebugLogging(bool flag);

		/// <summary>
		/// Signs the user out of Google Play game services.
		/// 
		/// This method clears the user's identity from the API and unauthenticates the underlying Google Api client.
		/// </summary>
		void SignOut();

		/// <summary>
		/// Disconnects from the API and invalidates any Views they were using.
		/// Unlike SignOut, this does not sign the user out of Google Play Games.
		/// </summary>
		void Disconnect();
	}
}
