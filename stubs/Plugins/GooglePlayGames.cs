// Stand-in for the Google Play Games plugin types the GPGS files in src/ build on.
namespace GooglePlayGames
{
	public class PlayGamesUserProfile
	{
		public string userName { get; private set; }
		public string id { get; private set; }
		public string AvatarURL { get; private set; }

		internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
		{
			userName = displayName;
			id = playerId;
			AvatarURL = avatarUrl;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>Positive values are successes; zero and negative values are failures.</summary>
	public enum ResponseStatus
	{
		Success = 1,
		SuccessWithStale = 2,
		LicenseCheckFailed = -1,
		InternalError = -2,
		NotAuthorized = -3,
		VersionUpdateRequired = -4,
		Timeout = -5
	}
}
