/*
 * Checks both binary formats by round trip. A blob is built by hand and parsed by StructReader,
 * including its error cases. A Packet is filled with values of several types and read back in the
 * same order.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

// The two binary formats that every screen rests on: the data tables (src/StructReader.cs) and the
// protocol's values (src/Packet.cs).
public class DataFormatTests
{
    /// <summary>
    /// Builds a text table as a little-endian int32 row count, then per row a uint index, a ushort
    /// byte length and UTF-16LE text. The arguments alternate index and text, and each index must
    /// be a boxed uint such as 7u, since the cast unboxes and a plain int throws
    /// InvalidCastException. For example, TextTable(7u, "劍") gives 4 + 4 + 2 + 2 = 12 bytes.
    /// </summary>
    static byte[] TextTable(params object[] rows)
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);
        bw.Write(rows.Length / 2);
        for (int i = 0; i < rows.Length; i += 2)
        {
            byte[] text = Encoding.Unicode.GetBytes((string)rows[i + 1]);
            bw.Write((uint)rows[i]);
            bw.Write((ushort)text.Length);
            bw.Write(text);
        }
        return ms.ToArray();
    }

    [Fact]
    public void StructReaderReadsATableBlob()
    {
        // The second row has an empty text, so its length field is 0 and it carries no text bytes.
        UseTextData[] rows = StructReader.ReadUseTextDataArray(TextTable(7u, "劍", 99001u, ""));

        Assert.Equal(2, rows.Length);
        Assert.Equal(7u, rows[0].idx);
        Assert.Equal("劍", rows[0].text);
        Assert.Equal(99001u, rows[1].idx);
        Assert.Equal(string.Empty, rows[1].text);
    }

    [Fact]
    public void StructReaderRejectsBytesLeftOverOrMissing()
    {
        byte[] blob = TextTable(7u, "劍");
        byte[] longer = new byte[blob.Length + 1];
        blob.CopyTo(longer, 0);

        // The blob has one spare zero byte at its end. xUnit's Throws wants exactly Exception
        // here, not a subclass.
        Assert.Throws<Exception>(() => StructReader.ReadUseTextDataArray(longer));
        // The count says 1 row, but only one of the index's four bytes follows, so the read runs
        // off the end.
        Assert.Throws<EndOfStreamException>(() => StructReader.ReadUseTextDataArray(new byte[] { 1, 0, 0, 0, 7 }));
    }

    [Fact]
    public void PacketReadsBackWhatItWrites()
    {
        DateTime when = new DateTime(2024, 5, 6, 7, 8, 9);
        ItemSaveData item = new ItemSaveData(61003, 3, 2);
        item.randomValues[1] = 500;
        Packet packet = new Packet();
        packet.Add((byte)200);
        packet.Add((ushort)60000);
        packet.Add(-5);
        // Both 60000 and 4000000000 are above the signed maximum for their width, so these values
        // test the unsigned encodings.
        packet.Add(4000000000u);
        packet.Add(1.5f);
        packet.Add(true);
        packet.Add("帳號 hero");
        packet.Add(when);
        packet.Add(item);

        Assert.Equal((byte)200, packet.Get<byte>());
        Assert.Equal((ushort)60000, packet.Get<ushort>());
        Assert.Equal(-5, packet.Get<int>());
        Assert.Equal(4000000000u, packet.Get<uint>());
        Assert.Equal(1.5f, packet.Get<float>());
        Assert.True(packet.Get<bool>());
        Assert.Equal("帳號 hero", packet.Get<string>());
        Assert.Equal(when, packet.Get<DateTime>());
        // The asserts show the constructor's three arguments come back as itemId, stackCount and
        // evolutionLv, with randomValues keeping all three entries.
        ItemSaveData back = packet.Get<ItemSaveData>();
        Assert.Equal(61003, back.itemId);
        Assert.Equal(3, back.stackCount);
        Assert.Equal(2, back.evolutionLv);
        Assert.Equal(new ushort[] { 0, 500, 0 }, back.randomValues);
        // A length of zero means every byte written was read back, with nothing left over.
        Assert.Equal(0, packet.Length);
    }
}
