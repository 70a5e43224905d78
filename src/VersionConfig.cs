/// <summary>
/// The version of this build of the game. The patch host's version file maps each game version
/// (TVersion.ExeVer) to the data version that goes with it.
/// </summary>
public static class VersionConfig
{
    public const string VERSION = Consts.ReleaseVersion;
}
