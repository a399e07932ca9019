using Facebook.Unity;

namespace MideRel.Facebook.DataTypes.SdkCallResults {
	/// <summary>
	/// Threads the results into our own simple callback methods.
	/// </summary>
	public class FacebookSdkApiCallResult : FacebookSdkResult {
		// Fields...
		/// <summary>
		/// The response.
		/// </summary>
		private readonly IGraphResult _apiResult;

		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookSdkApiCallResult"/> class.
		/// </summary>
		/// <param name="apiResult">Result.</param>
		public FacebookSdkApiCallResult(IGraphResult apiResult)
				: base(apiResult) {
			_apiResult = apiResult;
		}

		/// <summary>
		/// Gets a value indicating whether this call was a success.
		/// </summary>
		/// <value><c>true</c> if this call was a success; otherwise, <c>false</c>.</value>
		public override bool IsValid {
			get {
				// We need a non null graph result and check the error string.
				return (this.GraphResult != null
						&& string.IsNullOrEmpty(this.Error));
			}
		}

		/// <summary>
		/// Gets the facebook graph result.
		/// </summary>
		/// <value>The <see cref="IGraphResult"/>.</value>
		public IGraphResult GraphResult {
			get {
				return _apiResult;
			}
		}
	}

	/// <summary>
	/// Facebook sdk initialized call result.
	/// </summary>
	public sealed class FacebookSdkInitializedResult : FacebookSdkResult {
		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookSdkInitializedResult"/> class.
		/// </summary>
		/// <param name="initialized">True if the facebook SDK is initialized.</param>
		/// <param name="loggedIn">True if the user is logged in.</param>
		/// <param name="accessTokenExists">True if they have an access token
		/// (I don't see us having one without the other,
		/// but nonetheless I included both checks).</param>
		public FacebookSdkInitializedResult(bool initialized,
											bool loggedIn,
											bool accessTokenExists)
						: base(null) {
			// Set some variables.
			this.IsInitialized = initialized;
			this.LoggedIn = loggedIn;
			this.AccessTokenExists = accessTokenExists;
		}

		// Properties...
		/// <summary>
		/// Gets the is initialized.
		/// </summary>
		/// <value>The is initialized.</value>
		private bool IsInitialized {
			get;
			set;
		}

		/// <summary>
		/// Gets the logged in.
		/// </summary>
		/// <value>The logged in.</value>
		private bool LoggedIn {
			get;
			set;
		}

		/// <summary>
		/// Gets the access token exists.
		/// </summary>
		/// <value>The access token exists.</value>
		private bool AccessTokenExists {
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="FacebookSdkInitializedResult"/> has valid session.
		/// </summary>
		/// <value><c>true</c> if has valid session; otherwise, <c>false</c>.</value>
		public bool HasValidSession {
			get {
				return (this.IsInitialized
						&& this.LoggedIn
						&& this.AccessTokenExists);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public override bool IsValid {
			get {
				return true;
			}
		}
	}

	/// <summary>
	/// Facebook sdk pay API call result.
	/// </summary>
	public class FacebookSdkPayApiCallResult : FacebookSdkResult {
		// Fields...
		/// <summary>
		/// The result.
		/// </summary>
		private readonly IPayResult _result;

		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookSdkPayApiCallResult"/> class.
		/// </summary>
		/// <param name="result">Result.</param>
		public FacebookSdkPayApiCallResult(IPayResult result)
				: base(result) {
			_result = result;
		}

		/// <summary>
		/// Gets the pay result.
		/// </summary>
		/// <value>The pay result.</value>
		public IPayResult PayResult {
			get {
				return _result;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public override bool IsValid {
			get {
				return (_result != null);
			}
		}
	}

	/// <summary>
	/// %Facebook %SDK result class.  Will tell if the response code was a success,
	/// and if not will provide specific logging information.
	/// </summary>
	public abstract class FacebookSdkResult {
		/// <summary>
		/// The empty response error string.
		/// </summary>
		public const string EMPTY_RESPONSE_ERROR_STRING = "Response is empty";

		/// <summary>
		/// The result.
		/// </summary>
		private IResult _result;

		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookSdkResult"/> class.
		/// </summary>
		/// <param name="result">Result.</param>
		protected FacebookSdkResult(IResult result) {
			this._result = result;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public abstract bool IsValid {
			get;
		}

		/// <summary>
		/// Gets the error message, if present.
		/// </summary>
		/// <returns>The error message.</returns>
		protected virtual string GetErrorMessage() {
			// If we are here and are not valid, return the error string value if
			// we have a result value, or empty response if we don't have one.
			if (this.IsValid) {
				// We are valid, return an empty string.
				return string.Empty;
			} else if (this._result == null) {
				// Return an empty response error string.
				return FacebookSdkResult.EMPTY_RESPONSE_ERROR_STRING;
			} else {
				// Return the error string from the facebook result object.
				return this.Error;
			}
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		/// <value>The error message.</value>
		public string ErrorMessage {
			get {
				return this.GetErrorMessage();
			}
		}

		/// <summary>
		/// Gets the error.
		/// </summary>
		/// <value>The error.</value>
		public string Error {
			get {
				return ((this._result == null) ? string.Empty : this._result.Error);
			}
		}

		/// <summary>
		/// Gets the raw result.
		/// </summary>
		/// <value>The raw result.</value>
		public string RawResult {
			get {
				return ((this._result == null) ? string.Empty : this._result.RawResult);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="FacebookSdkResult"/> was canceled.
		/// </summary>
		/// <value><c>true</c> if canceled; otherwise, <c>false</c>.</value>
		public virtual bool Canceled {
			get {
				return (this._result == null) || this._result.Cancelled;
			}
		}
	}

	/// <summary>
	/// Facebook sdk share call result.
	/// </summary>
	public class FacebookSdkShareCallResult : FacebookSdkResult {
		// Fields...
		/// <summary>
		/// The result.
		/// </summary>
		private readonly IShareResult _result;

		/// <summary>
		/// Initializes a new instance of the <see cref="FacebookSdkShareCallResult"/> class.
		/// </summary>
		/// <param name="result">Result.</param>
		public FacebookSdkShareCallResult(IShareResult result)
				: base(result) {
			this._result = result;
		}

		/// <summary>
		/// Gets the share result.
		/// </summary>
		/// <value>The share result.</value>
		public IShareResult ShareResult {
			get {
				return this._result;
			}
		}

		/// <summary>
		/// Gets the post id.
		/// </summary>
		/// <value>The post id.</value>
		public string PostId {
			get {
				return this.IsValid ? this._result.PostId : string.Empty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public override bool IsValid {
			get {
				return (this._result != null) && string.IsNullOrEmpty(this._result.Error);
			}
		}
	}
}
