namespace ProtoCS
{
    /// <summary>
    /// Text table ids (Text.Get keys) shared with the server's protocol definitions.
    /// </summary>
    public static class Language
    {
        public static class Index
        {
            public const uint ACTIVITY_INFO_LEFT_COUNT_TIMES = 486;
            public const uint OK = 801;
            public const uint CANCEL = 802;
            public const uint BUY_ENDLESS_TOWER_TITLE = 38421;
            public const uint ENDLESS_TOWER_LEFT_TIMES_NONE = 38528;
            public const uint BUY_ENDLESS_TOWER_SURE = 53193;
            // The endless tower's own texts.
            public const uint ENDLESS_TOWER_COUNT_DOWN = 39601;
            public const uint ENDLESS_TOWER_INFO_HIGHEST_FLOOR = 39602;
            public const uint ENDLESS_TOWER_INFO_CORRENT_FLOOR = 39603;
            public const uint ENDLESS_TOWER_REWARD_COUNT = 39604;
            public const uint ENDLESS_TOWER_AUTO_PASS = 39605;
            public const uint ENDLESS_TOWER_PASSING = 39606;
            public const uint ENDLESS_TOWER_NO_AUTO_PASSING = 39607;
        }
    }

    public static class Config
    {
        /// <summary>
        /// Item ids of the items that activities pay out.
        /// </summary>
        public enum ItemSpecialBaseID : ushort
        {
            ENDLESS_TOWER_REWARD = 31100,
        }
    }
}
