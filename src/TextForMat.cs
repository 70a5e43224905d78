/// <summary>
/// Text table ids (Text.Get keys) under names; each name ends with its id.
/// </summary>
public static class TextForMat
{
    /// <summary>
    /// Each id is a uint const, so callers compile the number into their own code, and a changed
    /// value reaches other assemblies only after they are rebuilt.
    /// </summary>
    public const uint TFM478 = 478;
    public const uint TFM801 = 801;
    public const uint TFM802 = 802;
    public const uint TFM812 = 812;
    public const uint TFM914 = 914;
    public const uint TFM951 = 951;
    public const uint TFM952 = 952;
    public const uint TFM956 = 956;
    public const uint TFM958 = 958;
    public const uint TFM959 = 959;
    public const uint TFM960 = 960;
    public const uint TFM961 = 961;
    public const uint TFM50524 = 50524;
    public const uint TFM50525 = 50525;
    public const uint TFM50628 = 50628;
    public const uint TFM50977 = 50977;
    public const uint TFM50978 = 50978;
    public const uint TFM52203 = 52203;
    public const uint TFM52204 = 52204;
    public const uint TFM52206 = 52206;
    public const uint TFM52283 = 52283;
    public const uint TFM52284 = 52284;
    public const uint TFM52297 = 52297;
    public const uint TFM52305 = 52305;
    public const uint TFM52559 = 52559;
    public const uint TFM52563 = 52563;
    public const uint TFM52565 = 52565;
    public const uint TFM52579 = 52579;
    /// <summary>
    /// Four names share the word ReceiveReward (674, 843, 1549, 38875). Only the numeric suffix
    /// tells them apart.
    /// </summary>
    public const uint ReceiveReward_674 = 674;
    public const uint ReceiveReward_843 = 843;
    public const uint ReceiveReward_1549 = 1549;
    /// <summary>
    /// From here the names carry a word before the id, unlike the TFM names above, but each value
    /// still equals its name's suffix.
    /// </summary>
    public const uint NotEnoughMoney_38213 = 38213;
    public const uint NotEnoughVitality_38413 = 38413;
    public const uint LeftTimesNotEnough_38414 = 38414;
    public const uint ActivityNotStart_38445 = 38445;
    public const uint ActivityEnd_38452 = 38452;
    public const uint ActivityTimesReset_38680 = 38680;
    public const uint DunTimesReset_38688 = 38688;
    public const uint ReceiveReward_38875 = 38875;
    public const uint NotEnoughCurrency_38897 = 38897;
}
