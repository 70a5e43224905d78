/*
 * Fills a per-instance table of ProtocolHandler delegates, one for each pair of numbers that the
 * constructor registers through the class's two-argument indexer. Each delegate is bound to a
 * Protocol_XXX_YYY method of this same instance. The first indexer argument matches XXX and the
 * second matches YYY, read as decimal, even where the source writes the value in hex. The handler
 * array exists before any registration runs, so building a controller is the only step needed
 * before lookups. Pairs that are never registered stay empty.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class ProtocolController
{
    /// <summary>
    /// Holds 0x10000 (65536) slots, enough for every combination of two values from 0 to 255. Every
    /// element starts as null. The field initializer runs before the constructor body, so the array
    /// is already allocated when the indexer writes below. Each controller gets its own array, so
    /// registrations on one instance never show up in another.
    /// </summary>
    private ProtocolHandler[] handler = new ProtocolHandler[0x10000];

    /// <summary>
    /// Runs one indexer assignment per supported pair, grouped by the first number in ascending
    /// order. No pair is assigned twice, so the order of the lines does not change the result. In
    /// every registration the first value lies between 1 and 24 and the second between 0 and 108.
    /// </summary>
    public ProtocolController()
    {
        // Group 1 registers 0, 1, 2 and 9 to 12, then 15 to 21. Values 3 to 8 and 13 to 14 get no
        // delegate here.
        this[1, 0] = new ProtocolHandler(this.Protocol_001_000);
        this[1, 1] = new ProtocolHandler(this.Protocol_001_001);
        this[1, 2] = new ProtocolHandler(this.Protocol_001_002);
        this[1, 9] = new ProtocolHandler(this.Protocol_001_009);
        this[1, 10] = new ProtocolHandler(this.Protocol_001_010);
        this[1, 11] = new ProtocolHandler(this.Protocol_001_011);
        this[1, 12] = new ProtocolHandler(this.Protocol_001_012);
        this[1, 15] = new ProtocolHandler(this.Protocol_001_015);
        // Hex literals and decimal literals are mixed freely. 0x10 is 16 and names
        // Protocol_001_016, while 0x13 is 19 and names Protocol_001_019. The method name always
        // carries the decimal form.
        this[1, 0x10] = new ProtocolHandler(this.Protocol_001_016);
        this[1, 0x11] = new ProtocolHandler(this.Protocol_001_017);
        this[1, 0x12] = new ProtocolHandler(this.Protocol_001_018);
        this[1, 0x13] = new ProtocolHandler(this.Protocol_001_019);
        // The value 20 is written in decimal and 0x15 in hex. They map to Protocol_001_020 and
        // Protocol_001_021, which close group 1.
        this[1, 20] = new ProtocolHandler(this.Protocol_001_020);
        this[1, 0x15] = new ProtocolHandler(this.Protocol_001_021);
        // Group 2 starts at 1 rather than 0, so the pair (2, 0) gets nothing from this
        // constructor. Values 5, 9 and 10 are also skipped in the low range.
        this[2, 1] = new ProtocolHandler(this.Protocol_002_001);
        this[2, 2] = new ProtocolHandler(this.Protocol_002_002);
        this[2, 3] = new ProtocolHandler(this.Protocol_002_003);
        this[2, 4] = new ProtocolHandler(this.Protocol_002_004);
        this[2, 6] = new ProtocolHandler(this.Protocol_002_006);
        this[2, 7] = new ProtocolHandler(this.Protocol_002_007);
        this[2, 8] = new ProtocolHandler(this.Protocol_002_008);
        this[2, 11] = new ProtocolHandler(this.Protocol_002_011);
        this[2, 12] = new ProtocolHandler(this.Protocol_002_012);
        this[2, 13] = new ProtocolHandler(this.Protocol_002_013);
        this[2, 14] = new ProtocolHandler(this.Protocol_002_014);
        this[2, 20] = new ProtocolHandler(this.Protocol_002_020);
        // Worked example: 0x1e is 30, so this line registers Protocol_002_030. Values 15 to 19 and
        // 21 to 29 in group 2 stay empty.
        this[2, 0x1e] = new ProtocolHandler(this.Protocol_002_030);
        this[2, 40] = new ProtocolHandler(this.Protocol_002_040);
        // 0x29 is 41 and 0x2d is 45, matching Protocol_002_041 and Protocol_002_045. Values 42 to
        // 44 in this group are left unregistered.
        this[2, 0x29] = new ProtocolHandler(this.Protocol_002_041);
        this[2, 0x2d] = new ProtocolHandler(this.Protocol_002_045);
        this[2, 0x2e] = new ProtocolHandler(this.Protocol_002_046);
        this[2, 50] = new ProtocolHandler(this.Protocol_002_050);
        this[2, 0x33] = new ProtocolHandler(this.Protocol_002_051);
        this[2, 60] = new ProtocolHandler(this.Protocol_002_060);
        // Group 3 has only two entries, 0 and 10. Every other second value under 3 keeps the null
        // slot it started with.
        this[3, 0] = new ProtocolHandler(this.Protocol_003_000);
        this[3, 10] = new ProtocolHandler(this.Protocol_003_010);
        // Group 4 covers 0 to 9 consecutively, then 12, 13 and 20. Values 10, 11 and 14 to 19 are
        // left empty.
        this[4, 0] = new ProtocolHandler(this.Protocol_004_000);
        this[4, 1] = new ProtocolHandler(this.Protocol_004_001);
        this[4, 2] = new ProtocolHandler(this.Protocol_004_002);
        this[4, 3] = new ProtocolHandler(this.Protocol_004_003);
        this[4, 4] = new ProtocolHandler(this.Protocol_004_004);
        this[4, 5] = new ProtocolHandler(this.Protocol_004_005);
        this[4, 6] = new ProtocolHandler(this.Protocol_004_006);
        this[4, 7] = new ProtocolHandler(this.Protocol_004_007);
        this[4, 8] = new ProtocolHandler(this.Protocol_004_008);
        this[4, 9] = new ProtocolHandler(this.Protocol_004_009);
        this[4, 12] = new ProtocolHandler(this.Protocol_004_012);
        this[4, 13] = new ProtocolHandler(this.Protocol_004_013);
        this[4, 20] = new ProtocolHandler(this.Protocol_004_020);
        // The group 4 values jump to a higher range. 0x65 is 101, 0x66 is 102 and 0x68 is 104,
        // matching Protocol_004_101, _102 and _104, while 103 is skipped.
        this[4, 0x65] = new ProtocolHandler(this.Protocol_004_101);
        this[4, 0x66] = new ProtocolHandler(this.Protocol_004_102);
        this[4, 0x68] = new ProtocolHandler(this.Protocol_004_104);
        // Group 5 starts at 39 (0x27). Nothing from 0 to 38 is registered for this group.
        this[5, 0x27] = new ProtocolHandler(this.Protocol_005_039);
        this[5, 40] = new ProtocolHandler(this.Protocol_005_040);
        this[5, 0x29] = new ProtocolHandler(this.Protocol_005_041);
        this[5, 50] = new ProtocolHandler(this.Protocol_005_050);
        this[5, 0x33] = new ProtocolHandler(this.Protocol_005_051);
        // 0x35 is 53, so 52 is a gap in this group. The run then continues unbroken through 0x3f
        // (63).
        this[5, 0x35] = new ProtocolHandler(this.Protocol_005_053);
        this[5, 0x36] = new ProtocolHandler(this.Protocol_005_054);
        this[5, 0x37] = new ProtocolHandler(this.Protocol_005_055);
        this[5, 0x38] = new ProtocolHandler(this.Protocol_005_056);
        this[5, 0x39] = new ProtocolHandler(this.Protocol_005_057);
        this[5, 0x3a] = new ProtocolHandler(this.Protocol_005_058);
        this[5, 0x3b] = new ProtocolHandler(this.Protocol_005_059);
        this[5, 60] = new ProtocolHandler(this.Protocol_005_060);
        this[5, 0x3d] = new ProtocolHandler(this.Protocol_005_061);
        this[5, 0x3e] = new ProtocolHandler(this.Protocol_005_062);
        this[5, 0x3f] = new ProtocolHandler(this.Protocol_005_063);
        // 0x41 is 65, so 64 is skipped. 65 to 68 follow, then 70 and 0x48 (72), leaving 69 and 71
        // empty.
        this[5, 0x41] = new ProtocolHandler(this.Protocol_005_065);
        this[5, 0x42] = new ProtocolHandler(this.Protocol_005_066);
        this[5, 0x43] = new ProtocolHandler(this.Protocol_005_067);
        this[5, 0x44] = new ProtocolHandler(this.Protocol_005_068);
        this[5, 70] = new ProtocolHandler(this.Protocol_005_070);
        this[5, 0x48] = new ProtocolHandler(this.Protocol_005_072);
        // Values 80 to 84 form a consecutive block. 90 and 0x5c (92) come next, with 91 skipped.
        this[5, 80] = new ProtocolHandler(this.Protocol_005_080);
        this[5, 0x51] = new ProtocolHandler(this.Protocol_005_081);
        this[5, 0x52] = new ProtocolHandler(this.Protocol_005_082);
        this[5, 0x53] = new ProtocolHandler(this.Protocol_005_083);
        this[5, 0x54] = new ProtocolHandler(this.Protocol_005_084);
        this[5, 90] = new ProtocolHandler(this.Protocol_005_090);
        this[5, 0x5c] = new ProtocolHandler(this.Protocol_005_092);
        // 0x62 is 98 and 0x63 is 99, and the decimal 100 after them ends group 5. 93 to 97 stay
        // empty.
        this[5, 0x62] = new ProtocolHandler(this.Protocol_005_098);
        this[5, 0x63] = new ProtocolHandler(this.Protocol_005_099);
        this[5, 100] = new ProtocolHandler(this.Protocol_005_100);
        // Group 6 registers 1 and 2, then jumps to 0x15 (21). Values 3 to 20 get no handler.
        this[6, 1] = new ProtocolHandler(this.Protocol_006_001);
        this[6, 2] = new ProtocolHandler(this.Protocol_006_002);
        this[6, 0x15] = new ProtocolHandler(this.Protocol_006_021);
        this[6, 0x16] = new ProtocolHandler(this.Protocol_006_022);
        this[6, 0x17] = new ProtocolHandler(this.Protocol_006_023);
        // 0x1a is 26, so 24 and 25 are gaps. The run 26 to 31 then continues through 0x1f (31).
        this[6, 0x1a] = new ProtocolHandler(this.Protocol_006_026);
        this[6, 0x1b] = new ProtocolHandler(this.Protocol_006_027);
        this[6, 0x1c] = new ProtocolHandler(this.Protocol_006_028);
        this[6, 0x1d] = new ProtocolHandler(this.Protocol_006_029);
        this[6, 30] = new ProtocolHandler(this.Protocol_006_030);
        this[6, 0x1f] = new ProtocolHandler(this.Protocol_006_031);
        // 0x23 is 35 and 0x24 is 36. Together with 0x30 (48) on the next lines, this leaves 32 to
        // 34 and 37 to 47 unregistered.
        this[6, 0x23] = new ProtocolHandler(this.Protocol_006_035);
        this[6, 0x24] = new ProtocolHandler(this.Protocol_006_036);
        this[6, 0x30] = new ProtocolHandler(this.Protocol_006_048);
        this[6, 0x31] = new ProtocolHandler(this.Protocol_006_049);
        this[6, 50] = new ProtocolHandler(this.Protocol_006_050);
        this[6, 0x33] = new ProtocolHandler(this.Protocol_006_051);
        this[6, 0x34] = new ProtocolHandler(this.Protocol_006_052);
        this[6, 0x35] = new ProtocolHandler(this.Protocol_006_053);
        this[6, 0x36] = new ProtocolHandler(this.Protocol_006_054);
        this[6, 0x37] = new ProtocolHandler(this.Protocol_006_055);
        // Group 6 ends with 60 to 63 (0x3c written as 60, up to 0x3f). 56 to 59 are skipped.
        this[6, 60] = new ProtocolHandler(this.Protocol_006_060);
        this[6, 0x3d] = new ProtocolHandler(this.Protocol_006_061);
        this[6, 0x3e] = new ProtocolHandler(this.Protocol_006_062);
        this[6, 0x3f] = new ProtocolHandler(this.Protocol_006_063);
        // Group 7 has a low block of 1 to 5 and a high block starting at 101.
        this[7, 1] = new ProtocolHandler(this.Protocol_007_001);
        this[7, 2] = new ProtocolHandler(this.Protocol_007_002);
        this[7, 3] = new ProtocolHandler(this.Protocol_007_003);
        this[7, 4] = new ProtocolHandler(this.Protocol_007_004);
        this[7, 5] = new ProtocolHandler(this.Protocol_007_005);
        // 0x65 through 0x6a are 101 through 106. 0x6c is 108, so 107 is the single gap in the high
        // block.
        this[7, 0x65] = new ProtocolHandler(this.Protocol_007_101);
        this[7, 0x66] = new ProtocolHandler(this.Protocol_007_102);
        this[7, 0x67] = new ProtocolHandler(this.Protocol_007_103);
        this[7, 0x68] = new ProtocolHandler(this.Protocol_007_104);
        this[7, 0x69] = new ProtocolHandler(this.Protocol_007_105);
        this[7, 0x6a] = new ProtocolHandler(this.Protocol_007_106);
        this[7, 0x6c] = new ProtocolHandler(this.Protocol_007_108);
        // Group 8 registers 1 to 6, then 10 to 17, then 21 to 23. Values 7 to 9 and 18 to 20 stay
        // empty.
        this[8, 1] = new ProtocolHandler(this.Protocol_008_001);
        this[8, 2] = new ProtocolHandler(this.Protocol_008_002);
        this[8, 3] = new ProtocolHandler(this.Protocol_008_003);
        this[8, 4] = new ProtocolHandler(this.Protocol_008_004);
        this[8, 5] = new ProtocolHandler(this.Protocol_008_005);
        this[8, 6] = new ProtocolHandler(this.Protocol_008_006);
        this[8, 10] = new ProtocolHandler(this.Protocol_008_010);
        this[8, 11] = new ProtocolHandler(this.Protocol_008_011);
        this[8, 12] = new ProtocolHandler(this.Protocol_008_012);
        this[8, 13] = new ProtocolHandler(this.Protocol_008_013);
        this[8, 14] = new ProtocolHandler(this.Protocol_008_014);
        this[8, 15] = new ProtocolHandler(this.Protocol_008_015);
        this[8, 0x10] = new ProtocolHandler(this.Protocol_008_016);
        this[8, 0x11] = new ProtocolHandler(this.Protocol_008_017);
        // 0x15, 0x16 and 0x17 are 21, 22 and 23, matching Protocol_008_021 through
        // Protocol_008_023.
        this[8, 0x15] = new ProtocolHandler(this.Protocol_008_021);
        this[8, 0x16] = new ProtocolHandler(this.Protocol_008_022);
        this[8, 0x17] = new ProtocolHandler(this.Protocol_008_023);
        // Group 9 covers 1 to 6 and then 10 alone.
        this[9, 1] = new ProtocolHandler(this.Protocol_009_001);
        this[9, 2] = new ProtocolHandler(this.Protocol_009_002);
        this[9, 3] = new ProtocolHandler(this.Protocol_009_003);
        this[9, 4] = new ProtocolHandler(this.Protocol_009_004);
        this[9, 5] = new ProtocolHandler(this.Protocol_009_005);
        this[9, 6] = new ProtocolHandler(this.Protocol_009_006);
        this[9, 10] = new ProtocolHandler(this.Protocol_009_010);
        // Group 10 is the densest low range here: 1 to 6, 10 to 16, and 20.
        this[10, 1] = new ProtocolHandler(this.Protocol_010_001);
        this[10, 2] = new ProtocolHandler(this.Protocol_010_002);
        this[10, 3] = new ProtocolHandler(this.Protocol_010_003);
        this[10, 4] = new ProtocolHandler(this.Protocol_010_004);
        this[10, 5] = new ProtocolHandler(this.Protocol_010_005);
        this[10, 6] = new ProtocolHandler(this.Protocol_010_006);
        this[10, 10] = new ProtocolHandler(this.Protocol_010_010);
        this[10, 11] = new ProtocolHandler(this.Protocol_010_011);
        this[10, 12] = new ProtocolHandler(this.Protocol_010_012);
        this[10, 13] = new ProtocolHandler(this.Protocol_010_013);
        this[10, 14] = new ProtocolHandler(this.Protocol_010_014);
        this[10, 15] = new ProtocolHandler(this.Protocol_010_015);
        this[10, 0x10] = new ProtocolHandler(this.Protocol_010_016);
        this[10, 20] = new ProtocolHandler(this.Protocol_010_020);
        // 0x16 is 22 and 0x18 is 24, so 21, 23 and 25 to 29 have no handler in group 10.
        this[10, 0x16] = new ProtocolHandler(this.Protocol_010_022);
        this[10, 0x18] = new ProtocolHandler(this.Protocol_010_024);
        // 30 to 35 run consecutively (30, then 0x1f to 0x23). 0x27 (39) resumes after a gap of 36
        // to 38.
        this[10, 30] = new ProtocolHandler(this.Protocol_010_030);
        this[10, 0x1f] = new ProtocolHandler(this.Protocol_010_031);
        this[10, 0x20] = new ProtocolHandler(this.Protocol_010_032);
        this[10, 0x21] = new ProtocolHandler(this.Protocol_010_033);
        this[10, 0x22] = new ProtocolHandler(this.Protocol_010_034);
        this[10, 0x23] = new ProtocolHandler(this.Protocol_010_035);
        this[10, 0x27] = new ProtocolHandler(this.Protocol_010_039);
        this[10, 40] = new ProtocolHandler(this.Protocol_010_040);
        this[10, 0x29] = new ProtocolHandler(this.Protocol_010_041);
        this[10, 0x2a] = new ProtocolHandler(this.Protocol_010_042);
        // 0x2b is 43 and 0x2d is 45, so 44 is skipped. The group closes at 0x30 (48).
        this[10, 0x2b] = new ProtocolHandler(this.Protocol_010_043);
        this[10, 0x2d] = new ProtocolHandler(this.Protocol_010_045);
        this[10, 0x2e] = new ProtocolHandler(this.Protocol_010_046);
        this[10, 0x2f] = new ProtocolHandler(this.Protocol_010_047);
        this[10, 0x30] = new ProtocolHandler(this.Protocol_010_048);
        // Group 11 registers 1 to 4, 6, 7 and 9, leaving 5 and 8 empty.
        this[11, 1] = new ProtocolHandler(this.Protocol_011_001);
        this[11, 2] = new ProtocolHandler(this.Protocol_011_002);
        this[11, 3] = new ProtocolHandler(this.Protocol_011_003);
        this[11, 4] = new ProtocolHandler(this.Protocol_011_004);
        this[11, 6] = new ProtocolHandler(this.Protocol_011_006);
        this[11, 7] = new ProtocolHandler(this.Protocol_011_007);
        this[11, 9] = new ProtocolHandler(this.Protocol_011_009);
        // 0x15 to 0x1a are 21 to 26, a consecutive block that ends group 11.
        this[11, 0x15] = new ProtocolHandler(this.Protocol_011_021);
        this[11, 0x16] = new ProtocolHandler(this.Protocol_011_022);
        this[11, 0x17] = new ProtocolHandler(this.Protocol_011_023);
        this[11, 0x18] = new ProtocolHandler(this.Protocol_011_024);
        this[11, 0x19] = new ProtocolHandler(this.Protocol_011_025);
        this[11, 0x1a] = new ProtocolHandler(this.Protocol_011_026);
        // Group 12 covers 1 to 6 and 11 to 15. No pair with first value 13 or 14 is registered
        // anywhere in this constructor, so those slots stay null.
        this[12, 1] = new ProtocolHandler(this.Protocol_012_001);
        this[12, 2] = new ProtocolHandler(this.Protocol_012_002);
        this[12, 3] = new ProtocolHandler(this.Protocol_012_003);
        this[12, 4] = new ProtocolHandler(this.Protocol_012_004);
        this[12, 5] = new ProtocolHandler(this.Protocol_012_005);
        this[12, 6] = new ProtocolHandler(this.Protocol_012_006);
        this[12, 11] = new ProtocolHandler(this.Protocol_012_011);
        this[12, 12] = new ProtocolHandler(this.Protocol_012_012);
        this[12, 13] = new ProtocolHandler(this.Protocol_012_013);
        this[12, 14] = new ProtocolHandler(this.Protocol_012_014);
        this[12, 15] = new ProtocolHandler(this.Protocol_012_015);
        // Group 15 covers 1 to 10 consecutively, then 12. The value 11 is skipped.
        this[15, 1] = new ProtocolHandler(this.Protocol_015_001);
        this[15, 2] = new ProtocolHandler(this.Protocol_015_002);
        this[15, 3] = new ProtocolHandler(this.Protocol_015_003);
        this[15, 4] = new ProtocolHandler(this.Protocol_015_004);
        this[15, 5] = new ProtocolHandler(this.Protocol_015_005);
        this[15, 6] = new ProtocolHandler(this.Protocol_015_006);
        this[15, 7] = new ProtocolHandler(this.Protocol_015_007);
        this[15, 8] = new ProtocolHandler(this.Protocol_015_008);
        this[15, 9] = new ProtocolHandler(this.Protocol_015_009);
        this[15, 10] = new ProtocolHandler(this.Protocol_015_010);
        this[15, 12] = new ProtocolHandler(this.Protocol_015_012);
        // 0x10 and 0x11 are 16 and 17. The next run, 0x15 to 0x17, is 21 to 23.
        this[15, 0x10] = new ProtocolHandler(this.Protocol_015_016);
        this[15, 0x11] = new ProtocolHandler(this.Protocol_015_017);
        this[15, 0x15] = new ProtocolHandler(this.Protocol_015_021);
        this[15, 0x16] = new ProtocolHandler(this.Protocol_015_022);
        this[15, 0x17] = new ProtocolHandler(this.Protocol_015_023);
        // 0x1f, 0x20 and 0x21 are 31, 32 and 33, the last three entries of group 15.
        this[15, 0x1f] = new ProtocolHandler(this.Protocol_015_031);
        this[15, 0x20] = new ProtocolHandler(this.Protocol_015_032);
        this[15, 0x21] = new ProtocolHandler(this.Protocol_015_033);
        // 0x10 is 16. Group 16 registers only second values 1 to 7.
        this[0x10, 1] = new ProtocolHandler(this.Protocol_016_001);
        this[0x10, 2] = new ProtocolHandler(this.Protocol_016_002);
        this[0x10, 3] = new ProtocolHandler(this.Protocol_016_003);
        this[0x10, 4] = new ProtocolHandler(this.Protocol_016_004);
        this[0x10, 5] = new ProtocolHandler(this.Protocol_016_005);
        this[0x10, 6] = new ProtocolHandler(this.Protocol_016_006);
        this[0x10, 7] = new ProtocolHandler(this.Protocol_016_007);
        // 0x11 is 17. Group 17 registers 1 to 10 with no gaps.
        this[0x11, 1] = new ProtocolHandler(this.Protocol_017_001);
        this[0x11, 2] = new ProtocolHandler(this.Protocol_017_002);
        this[0x11, 3] = new ProtocolHandler(this.Protocol_017_003);
        this[0x11, 4] = new ProtocolHandler(this.Protocol_017_004);
        this[0x11, 5] = new ProtocolHandler(this.Protocol_017_005);
        this[0x11, 6] = new ProtocolHandler(this.Protocol_017_006);
        this[0x11, 7] = new ProtocolHandler(this.Protocol_017_007);
        this[0x11, 8] = new ProtocolHandler(this.Protocol_017_008);
        this[0x11, 9] = new ProtocolHandler(this.Protocol_017_009);
        this[0x11, 10] = new ProtocolHandler(this.Protocol_017_010);
        // 0x12 is 18. Group 18 runs from 1 to 12, then skips 13.
        this[0x12, 1] = new ProtocolHandler(this.Protocol_018_001);
        this[0x12, 2] = new ProtocolHandler(this.Protocol_018_002);
        this[0x12, 3] = new ProtocolHandler(this.Protocol_018_003);
        this[0x12, 4] = new ProtocolHandler(this.Protocol_018_004);
        this[0x12, 5] = new ProtocolHandler(this.Protocol_018_005);
        this[0x12, 6] = new ProtocolHandler(this.Protocol_018_006);
        this[0x12, 7] = new ProtocolHandler(this.Protocol_018_007);
        this[0x12, 8] = new ProtocolHandler(this.Protocol_018_008);
        this[0x12, 9] = new ProtocolHandler(this.Protocol_018_009);
        this[0x12, 10] = new ProtocolHandler(this.Protocol_018_010);
        this[0x12, 11] = new ProtocolHandler(this.Protocol_018_011);
        this[0x12, 12] = new ProtocolHandler(this.Protocol_018_012);
        // 14 and 15 follow, then 0x11 (17) and 0x12 (18), so 16 and 19 are empty.
        this[0x12, 14] = new ProtocolHandler(this.Protocol_018_014);
        this[0x12, 15] = new ProtocolHandler(this.Protocol_018_015);
        this[0x12, 0x11] = new ProtocolHandler(this.Protocol_018_017);
        this[0x12, 0x12] = new ProtocolHandler(this.Protocol_018_018);
        // 20, then 0x15 to 0x19 (21 to 25), give group 18 a consecutive tail from 20 to 25.
        this[0x12, 20] = new ProtocolHandler(this.Protocol_018_020);
        this[0x12, 0x15] = new ProtocolHandler(this.Protocol_018_021);
        this[0x12, 0x16] = new ProtocolHandler(this.Protocol_018_022);
        this[0x12, 0x17] = new ProtocolHandler(this.Protocol_018_023);
        this[0x12, 0x18] = new ProtocolHandler(this.Protocol_018_024);
        this[0x12, 0x19] = new ProtocolHandler(this.Protocol_018_025);
        // 0x13 is 19. Group 19 holds only 1, 2 and 3.
        this[0x13, 1] = new ProtocolHandler(this.Protocol_019_001);
        this[0x13, 2] = new ProtocolHandler(this.Protocol_019_002);
        this[0x13, 3] = new ProtocolHandler(this.Protocol_019_003);
        // Group 20 begins with 1 to 5, then 20, and has the most entries of any group.
        this[20, 1] = new ProtocolHandler(this.Protocol_020_001);
        this[20, 2] = new ProtocolHandler(this.Protocol_020_002);
        this[20, 3] = new ProtocolHandler(this.Protocol_020_003);
        this[20, 4] = new ProtocolHandler(this.Protocol_020_004);
        this[20, 5] = new ProtocolHandler(this.Protocol_020_005);
        this[20, 20] = new ProtocolHandler(this.Protocol_020_020);
        // 0x1e to 0x20 are 30 to 32. 0x23 is 35 and 0x26 is 38, so 33, 34, 36 and 37 stay
        // unregistered.
        this[20, 0x1e] = new ProtocolHandler(this.Protocol_020_030);
        this[20, 0x1f] = new ProtocolHandler(this.Protocol_020_031);
        this[20, 0x20] = new ProtocolHandler(this.Protocol_020_032);
        this[20, 0x23] = new ProtocolHandler(this.Protocol_020_035);
        this[20, 0x26] = new ProtocolHandler(this.Protocol_020_038);
        // 0x29 to 0x2c are 41 to 44. 0x33 and 0x34 are 51 and 52. 0x37 to 0x39 are 55 to 57.
        this[20, 0x29] = new ProtocolHandler(this.Protocol_020_041);
        this[20, 0x2a] = new ProtocolHandler(this.Protocol_020_042);
        this[20, 0x2b] = new ProtocolHandler(this.Protocol_020_043);
        this[20, 0x2c] = new ProtocolHandler(this.Protocol_020_044);
        this[20, 0x33] = new ProtocolHandler(this.Protocol_020_051);
        this[20, 0x34] = new ProtocolHandler(this.Protocol_020_052);
        this[20, 0x37] = new ProtocolHandler(this.Protocol_020_055);
        this[20, 0x38] = new ProtocolHandler(this.Protocol_020_056);
        this[20, 0x39] = new ProtocolHandler(this.Protocol_020_057);
        // 0x45 is 69 and 0x47 is 71, so 70 is a gap. From 71 the registrations run unbroken to
        // 0x56 (86).
        this[20, 0x45] = new ProtocolHandler(this.Protocol_020_069);
        this[20, 0x47] = new ProtocolHandler(this.Protocol_020_071);
        this[20, 0x48] = new ProtocolHandler(this.Protocol_020_072);
        this[20, 0x49] = new ProtocolHandler(this.Protocol_020_073);
        this[20, 0x4a] = new ProtocolHandler(this.Protocol_020_074);
        this[20, 0x4b] = new ProtocolHandler(this.Protocol_020_075);
        this[20, 0x4c] = new ProtocolHandler(this.Protocol_020_076);
        this[20, 0x4d] = new ProtocolHandler(this.Protocol_020_077);
        this[20, 0x4e] = new ProtocolHandler(this.Protocol_020_078);
        this[20, 0x4f] = new ProtocolHandler(this.Protocol_020_079);
        this[20, 80] = new ProtocolHandler(this.Protocol_020_080);
        this[20, 0x51] = new ProtocolHandler(this.Protocol_020_081);
        this[20, 0x52] = new ProtocolHandler(this.Protocol_020_082);
        this[20, 0x53] = new ProtocolHandler(this.Protocol_020_083);
        this[20, 0x54] = new ProtocolHandler(this.Protocol_020_084);
        this[20, 0x55] = new ProtocolHandler(this.Protocol_020_085);
        this[20, 0x56] = new ProtocolHandler(this.Protocol_020_086);
        // 90 and 0x5b through 0x60 are 90 to 96. The decimal 100 ends group 20, leaving 97 to 99
        // empty.
        this[20, 90] = new ProtocolHandler(this.Protocol_020_090);
        this[20, 0x5b] = new ProtocolHandler(this.Protocol_020_091);
        this[20, 0x5c] = new ProtocolHandler(this.Protocol_020_092);
        this[20, 0x5d] = new ProtocolHandler(this.Protocol_020_093);
        this[20, 0x5e] = new ProtocolHandler(this.Protocol_020_094);
        this[20, 0x5f] = new ProtocolHandler(this.Protocol_020_095);
        this[20, 0x60] = new ProtocolHandler(this.Protocol_020_096);
        this[20, 100] = new ProtocolHandler(this.Protocol_020_100);
        // 0x15 is 21. Group 21 is one of only three groups, with 3 and 4, that register second
        // value 0. It continues through 11 without a gap.
        this[0x15, 0] = new ProtocolHandler(this.Protocol_021_000);
        this[0x15, 1] = new ProtocolHandler(this.Protocol_021_001);
        this[0x15, 2] = new ProtocolHandler(this.Protocol_021_002);
        this[0x15, 3] = new ProtocolHandler(this.Protocol_021_003);
        this[0x15, 4] = new ProtocolHandler(this.Protocol_021_004);
        this[0x15, 5] = new ProtocolHandler(this.Protocol_021_005);
        this[0x15, 6] = new ProtocolHandler(this.Protocol_021_006);
        this[0x15, 7] = new ProtocolHandler(this.Protocol_021_007);
        this[0x15, 8] = new ProtocolHandler(this.Protocol_021_008);
        this[0x15, 9] = new ProtocolHandler(this.Protocol_021_009);
        this[0x15, 10] = new ProtocolHandler(this.Protocol_021_010);
        this[0x15, 11] = new ProtocolHandler(this.Protocol_021_011);
        // 13, 14 and 15 follow the skipped 12. 0x15 and 0x16 then pair group 21 with 21 and 22.
        this[0x15, 13] = new ProtocolHandler(this.Protocol_021_013);
        this[0x15, 14] = new ProtocolHandler(this.Protocol_021_014);
        this[0x15, 15] = new ProtocolHandler(this.Protocol_021_015);
        this[0x15, 0x15] = new ProtocolHandler(this.Protocol_021_021);
        this[0x15, 0x16] = new ProtocolHandler(this.Protocol_021_022);
        // 30 and 0x1f to 0x22 give 30 to 34. 0x29 and 0x2a are 41 and 42.
        this[0x15, 30] = new ProtocolHandler(this.Protocol_021_030);
        this[0x15, 0x1f] = new ProtocolHandler(this.Protocol_021_031);
        this[0x15, 0x20] = new ProtocolHandler(this.Protocol_021_032);
        this[0x15, 0x21] = new ProtocolHandler(this.Protocol_021_033);
        this[0x15, 0x22] = new ProtocolHandler(this.Protocol_021_034);
        this[0x15, 0x29] = new ProtocolHandler(this.Protocol_021_041);
        this[0x15, 0x2a] = new ProtocolHandler(this.Protocol_021_042);
        // 0x33 to 0x3b are 51 to 59. After a skip at 60, 0x3d to 0x42 are 61 to 66.
        this[0x15, 0x33] = new ProtocolHandler(this.Protocol_021_051);
        this[0x15, 0x34] = new ProtocolHandler(this.Protocol_021_052);
        this[0x15, 0x35] = new ProtocolHandler(this.Protocol_021_053);
        this[0x15, 0x36] = new ProtocolHandler(this.Protocol_021_054);
        this[0x15, 0x37] = new ProtocolHandler(this.Protocol_021_055);
        this[0x15, 0x38] = new ProtocolHandler(this.Protocol_021_056);
        this[0x15, 0x39] = new ProtocolHandler(this.Protocol_021_057);
        this[0x15, 0x3a] = new ProtocolHandler(this.Protocol_021_058);
        this[0x15, 0x3b] = new ProtocolHandler(this.Protocol_021_059);
        this[0x15, 0x3d] = new ProtocolHandler(this.Protocol_021_061);
        this[0x15, 0x3e] = new ProtocolHandler(this.Protocol_021_062);
        this[0x15, 0x3f] = new ProtocolHandler(this.Protocol_021_063);
        this[0x15, 0x40] = new ProtocolHandler(this.Protocol_021_064);
        this[0x15, 0x41] = new ProtocolHandler(this.Protocol_021_065);
        this[0x15, 0x42] = new ProtocolHandler(this.Protocol_021_066);
        // 0x16 is 22. Group 22 registers 1 to 8, then 11, leaving 9 and 10 empty.
        this[0x16, 1] = new ProtocolHandler(this.Protocol_022_001);
        this[0x16, 2] = new ProtocolHandler(this.Protocol_022_002);
        this[0x16, 3] = new ProtocolHandler(this.Protocol_022_003);
        this[0x16, 4] = new ProtocolHandler(this.Protocol_022_004);
        this[0x16, 5] = new ProtocolHandler(this.Protocol_022_005);
        this[0x16, 6] = new ProtocolHandler(this.Protocol_022_006);
        this[0x16, 7] = new ProtocolHandler(this.Protocol_022_007);
        this[0x16, 8] = new ProtocolHandler(this.Protocol_022_008);
        this[0x16, 11] = new ProtocolHandler(this.Protocol_022_011);
        // 0x10 through 0x19 are 16 through 25, a consecutive block in group 22.
        this[0x16, 0x10] = new ProtocolHandler(this.Protocol_022_016);
        this[0x16, 0x11] = new ProtocolHandler(this.Protocol_022_017);
        this[0x16, 0x12] = new ProtocolHandler(this.Protocol_022_018);
        this[0x16, 0x13] = new ProtocolHandler(this.Protocol_022_019);
        this[0x16, 20] = new ProtocolHandler(this.Protocol_022_020);
        this[0x16, 0x15] = new ProtocolHandler(this.Protocol_022_021);
        this[0x16, 0x16] = new ProtocolHandler(this.Protocol_022_022);
        this[0x16, 0x17] = new ProtocolHandler(this.Protocol_022_023);
        this[0x16, 0x18] = new ProtocolHandler(this.Protocol_022_024);
        this[0x16, 0x19] = new ProtocolHandler(this.Protocol_022_025);
        // 0x1f to 0x23 are 31 to 35, closing group 22.
        this[0x16, 0x1f] = new ProtocolHandler(this.Protocol_022_031);
        this[0x16, 0x20] = new ProtocolHandler(this.Protocol_022_032);
        this[0x16, 0x21] = new ProtocolHandler(this.Protocol_022_033);
        this[0x16, 0x22] = new ProtocolHandler(this.Protocol_022_034);
        this[0x16, 0x23] = new ProtocolHandler(this.Protocol_022_035);
        // 0x17 is 23. Group 23 covers 1 to 11 with no gaps.
        this[0x17, 1] = new ProtocolHandler(this.Protocol_023_001);
        this[0x17, 2] = new ProtocolHandler(this.Protocol_023_002);
        this[0x17, 3] = new ProtocolHandler(this.Protocol_023_003);
        this[0x17, 4] = new ProtocolHandler(this.Protocol_023_004);
        this[0x17, 5] = new ProtocolHandler(this.Protocol_023_005);
        this[0x17, 6] = new ProtocolHandler(this.Protocol_023_006);
        this[0x17, 7] = new ProtocolHandler(this.Protocol_023_007);
        this[0x17, 8] = new ProtocolHandler(this.Protocol_023_008);
        this[0x17, 9] = new ProtocolHandler(this.Protocol_023_009);
        this[0x17, 10] = new ProtocolHandler(this.Protocol_023_010);
        this[0x17, 11] = new ProtocolHandler(this.Protocol_023_011);
        // 0x18 is 24, the highest first value registered. Group 24 has 1 to 4, then 11 to 15.
        this[0x18, 1] = new ProtocolHandler(this.Protocol_024_001);
        this[0x18, 2] = new ProtocolHandler(this.Protocol_024_002);
        this[0x18, 3] = new ProtocolHandler(this.Protocol_024_003);
        this[0x18, 4] = new ProtocolHandler(this.Protocol_024_004);
        this[0x18, 11] = new ProtocolHandler(this.Protocol_024_011);
        this[0x18, 12] = new ProtocolHandler(this.Protocol_024_012);
        this[0x18, 13] = new ProtocolHandler(this.Protocol_024_013);
        this[0x18, 14] = new ProtocolHandler(this.Protocol_024_014);
        this[0x18, 15] = new ProtocolHandler(this.Protocol_024_015);
        // 0x11 is 17, so 16 is skipped in group 24.
        this[0x18, 0x11] = new ProtocolHandler(this.Protocol_024_017);
        // 0x41 and 0x42 are 65 and 66, the last two registrations. They match Protocol_024_065 and
        // Protocol_024_066.
        this[0x18, 0x41] = new ProtocolHandler(this.Protocol_024_065);
        this[0x18, 0x42] = new ProtocolHandler(this.Protocol_024_066);
    }
}
