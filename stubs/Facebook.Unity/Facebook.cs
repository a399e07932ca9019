// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the types the game's Facebook code names; there is no sign-in, so there is never an access token.
namespace Facebook.Unity
{
	public class AccessToken
	{
		// The signed-in user's token; the player stays a guest, so it stays null unless the game sets one.
		public static AccessToken CurrentAccessToken { get; set; }

		public string TokenString { get; private set; }
	}

	public enum HttpMethod { GET, POST }

	public enum OGActionType { SEND }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface IGraphResult : IResult { }

	public interface IPayResult : IResult { }

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}
}
