/// <summary>
/// One entry of the patch host's version file (a JSON array): a game version and the data version
/// that it loads.
/// </summary>
public class TVersion
{
    public string ExeVer;
    public string DataVer;
}
