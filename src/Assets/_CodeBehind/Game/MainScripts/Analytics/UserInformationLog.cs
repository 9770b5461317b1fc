/// <summary>
/// Plain holder for a user ID and the platform, operating system and game version strings set by
/// its constructor.
/// </summary>
public class UserInformationLog
{
    public string userId;
    public string platform;
    public string osVersion;
    public string gameVersion;

	public UserInformationLog(string userId, string platform, string osVersion, string gameVersion)
	{
        this.userId = userId;
        this.platform = platform;
        this.osVersion = osVersion;
        this.gameVersion = gameVersion;
	}
}
