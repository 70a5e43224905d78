// Stands in for the UniClipboard plugin (the device's clipboard). There is no device clipboard here: the
// value is held in memory, so what the game copies can be read back.
public static class UniClipboard
{
    public static string value { get; set; }
}
