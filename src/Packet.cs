/*
 * Packet is a growable byte buffer with separate read and write cursors, and ProtocolRecorder
 * keeps per-socket timing records and can dump them to a text file. Each typed Add grows the array
 * through GetDataSize and then writes at writeIndex. Each typed Get reads at readIndex only when
 * enough written bytes remain; otherwise it returns a zero-like default and leaves the cursor
 * where it was. The public Add(object) and Get<T> choose the typed overload from the runtime type.
 * For any other type they walk its public fields recursively, so the writer and the reader must
 * use the same types to stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;

using UnityEngine;

/// <summary>
/// 方便使用的Byte封包處理，尚有計算空間佔用功能。
/// </summary>
public class Packet
{
    #region Private_Field
    /// <summary>
    /// Next byte to decode; reads advance it and never pass writeIndex.
    /// </summary>
    private int readIndex;                              // 讀取封包時候的位置指標.
    /// <summary>
    /// One past the last written byte; every Add writes here and advances it, and reads stop at it.
    /// </summary>
    private int writeIndex;                             // 寫入封包時候的位置指標.
    /// <summary>
    /// Backing array whose capacity usually exceeds writeIndex because GetDataSize over-allocates;
    /// only bytes from readIndex to writeIndex are meaningful.
    /// </summary>
    private byte[] data;                                // 數據本身的備份.

    /// <summary>
    /// Add(object) and Get(ref object) compare these with == against the exact runtime type, so
    /// only these types take a primitive path; any other type, including enums, goes to the field
    /// walk.
    /// </summary>
    private readonly Type TYPE_BOOL = typeof(Boolean);
    private readonly Type TYPE_CHAR = typeof(Char);
    private readonly Type TYPE_SBYTE = typeof(SByte);
    private readonly Type TYPE_BYTE = typeof(Byte);
    private readonly Type TYPE_SHORT = typeof(Int16);
    private readonly Type TYPE_USHORT = typeof(UInt16);
    private readonly Type TYPE_INT = typeof(int);
    private readonly Type TYPE_UINT = typeof(UInt32);
    private readonly Type TYPE_LONG = typeof(Int64);
    private readonly Type TYPE_ULONG = typeof(UInt64);
    private readonly Type TYPE_FLOAT = typeof(Single);
    private readonly Type TYPE_DOUBLE = typeof(Double);
    private readonly Type TYPE_DATETIME = typeof(DateTime);
    private readonly Type TYPE_STRING = typeof(String);
    #endregion Private_Field

    #region Public_Field
    /// <summary>
    /// MoveDataToHead and Clear reset this to 0, so values taken before either call no longer point
    /// at the same bytes.
    /// </summary>
    public int ReadIndex { get { return readIndex; } }

    /// <summary>
    /// Unread byte count; the clamp keeps it at 0 rather than negative if readIndex ever passes
    /// writeIndex.
    /// </summary>
    public int Length { get { return Mathf.Max(writeIndex - readIndex, 0); } }
    #endregion Public_Field
	
    #region Private_Function
    /// <summary>
    /// 計算該尺寸大小，補實以避免資料溢位存到其他地方。
    /// 
    /// 目前使用的方式是每一個大小區間都抓一個固定的數字當補償。
    /// 
    /// 這個方式較不精確，但是可以全速運作。
    /// 若是要精確計算可以使用逐位元組計算，但是這樣會較慢，
    /// 或者可以改成比例式方式補償。
    /// </summary>
    /// <param name="newSize"></param>
    private void GetDataSize(int newSize)
    {
	    // Capacity is only ever grown, never shrunk; a null array always falls through and is
	    // allocated.
	    if (data != null && data.Length >= newSize)
            return;
	    // Padding depends on the requested size: 10 bytes gives an array of 42, 100 gives 164, and
	    // 300 gives 556.
	    int sz;
		if (newSize < 64)
            sz = 32;
	    else if (newSize < 256)
		    sz = 64;
	    else 
		    sz = 256;	
	    // Array.Resize allocates when data is null and otherwise copies the existing bytes into
	    // the larger array, so cursors stay valid.
	    System.Array.Resize(ref data, newSize + sz);
    }
    #endregion Private_Function
	
    #region Public_Function
    /// <summary>
    /// 將現有資料移到開頭，方便再次使用.
    /// </summary>
    public void MoveDataToHead()
    {
        if (data != null)
        {
	        // Array.Copy handles the overlapping source and destination; with readIndex 6 and
	        // writeIndex 10, the 4 unread bytes move to index 0 and writeIndex becomes 4.
	        System.Array.Copy(data, readIndex, data, 0, writeIndex - readIndex);
	        writeIndex = writeIndex - readIndex;
        }
        else
        {
	        // With no array there is nothing to keep, so both cursors simply restart at 0.
	        writeIndex = 0;
        }
	    readIndex = 0;
    }

    public void MoveDataToHead(int usdsize)
    {
        // Marks usdsize more bytes as consumed before compacting, so a caller that parsed a
        // message without using the Get methods can discard it in one call.
        readIndex += usdsize;
        MoveDataToHead();
    }
	
    /// <summary>
    /// 清除資料.
    /// </summary>
    public void Clear()
    {		
        // Only the cursors reset; the array and its capacity are kept for reuse and the old bytes
        // stay in place until overwritten.
        readIndex = 0;
        writeIndex = 0;
    }
	
    private void Add(byte value)
    {
        int sz = sizeof(byte);
	    // Every Add follows the same steps: ensure capacity for writeIndex plus the value size,
	    // store the bytes, then advance writeIndex by that size.
	    GetDataSize(writeIndex+sz);     // 檢查空間.
	    data[writeIndex] = value;
	    writeIndex += sz;
    }
    private Byte GetByte()
    {
	    const int sz = 1;
	    Byte result = 0;	    
	    // Typed reads check against writeIndex, so a short packet yields no stale bytes: the read
	    // returns 0 and does not advance.
	    if (readIndex + sz <= writeIndex)
        {
		    result = data[readIndex];
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(SByte value)
    {
	    int sz = sizeof(SByte);
	    GetDataSize(writeIndex+sz);     // 檢查空間.
	    data[writeIndex] = (byte)value;
	    writeIndex += sz;
    }
    private sbyte GetSByte()
    {
	    const int sz = 1;
	    sbyte result = 0;	    
	    if (readIndex + sz <= writeIndex)
        {
		    result = (sbyte)data[readIndex];
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(char value)
    {
	    const int sz = sizeof(char);
	    GetDataSize(writeIndex + sz);       // 檢查空間.

	    // BitConverter uses the platform byte order, unlike the explicit little-endian shifts used
	    // for short, ushort, int and uint.
	    byte[] myData = BitConverter.GetBytes(value);
        System.Array.Copy(myData, 0, data, writeIndex, sz);        // 複製資料進入.
	    writeIndex += sz;                             // 尺寸增加.
    }

    private char GetChar()
    {
	    const int sz = 2;
	    char result = '\0';
	    if (readIndex + sz <= writeIndex)
        {
		    result = BitConverter.ToChar(data, readIndex);
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(bool value)
    {
        int sz = sizeof(Byte);
        GetDataSize(writeIndex + sz);     // 檢查空間.
       // Stored as a single 1 or 0 byte; GetBool treats any nonzero byte as true.
       if (value)
            data[writeIndex] = 1;
       else
           data[writeIndex] = 0;
        writeIndex += sz;
    }
    private bool GetBool()
    {
        const int sz = 1;
        bool result = false;
        if (readIndex + sz <= writeIndex)
        {
            if (data[readIndex] != 0)
                result = true;
            else
                result = false;
            readIndex += sz;
        }
        return result;
    }

	private void Add(ushort value)
    {
	    const int sz = sizeof(ushort);
	    GetDataSize(writeIndex + sz);   // 檢查空間.

	    // Low byte first, independent of platform: 0x1234 is stored as 0x34 then 0x12.
	    data[writeIndex++] = (byte)(value & 0xFF);
	    data[writeIndex++] = (byte)((value >> 8) & 0xFF);
    }
    private ushort GetUShort()
    {
	    const int sz = 2;
	    ushort result = 0;
	    if (readIndex + sz <= writeIndex)
        {
		    // Rebuilds the value low byte first, the inverse of Add(ushort): bytes 0x34 and 0x12
		    // give 0x1234.
		    result = (ushort)(((int)data[readIndex] & 0xFF) | (((int)data[readIndex+1] & 0xFF) << 8));
		    readIndex += sz;
	    }
	    return result;
    }

    private void Add(short value)
    {
	    const int sz = sizeof(short);
	    GetDataSize(writeIndex + sz);   // 檢查空間.

	    data[writeIndex++] = (byte)(value & 0xFF);
	    data[writeIndex++] = (byte)((value >> 8) & 0xFF);
    }
    private short GetShort()
    {
	    const int sz = 2;
	    short result = 0;
	    if (readIndex + sz <= writeIndex)
        {
		    // The cast to short restores the sign: bytes 0xFE and 0xFF form 0xFFFE, which becomes
		    // -2.
		    result = (short)(((int)data[readIndex] & 0xFF) | (((int)data[readIndex+1] & 0xFF) << 8));
		    readIndex += sz;
	    }
	    return result;
    }

    private void Add(uint value)
    {
	    const int sz = sizeof(uint);
	    GetDataSize(writeIndex + sz);   // 檢查空間.
        
	    // Four bytes, least significant first; 0x80000001 is stored as 01 00 00 80.
	    data[writeIndex++] = (byte)(value & 0x000000FF);
	    data[writeIndex++] = (byte)(((value & 0x0000FF00) >> 8) & 0x000000FF);
	    data[writeIndex++] = (byte)(((value & 0x00FF0000) >> 16) & 0x000000FF);
	    data[writeIndex++] = (byte)((value >> 24) & 0x000000FF);
    }
    private uint GetUInt()
    {
	    const int sz = 4;
		uint result = 0;
	    if (readIndex + sz <= writeIndex)
        {
            // Each byte is promoted to int before shifting, and the final cast to uint keeps the
            // top bit: 01 00 00 80 reads back as 0x80000001.
            result = (uint)((data[readIndex]) | (data[readIndex + 1] << 8) | (data[readIndex + 2] << 16) | (data[readIndex + 3] << 24));
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(int value)
    {
	    const int sz = sizeof(int);
	    GetDataSize(writeIndex + sz);			    // 檢查空間.

	    data[writeIndex++] = (byte)(value & 0x000000FF);
	    data[writeIndex++] = (byte)(((value & 0x0000FF00) >> 8) & 0x000000FF);
	    data[writeIndex++] = (byte)(((value & 0x00FF0000) >> 16) & 0x000000FF);
	    data[writeIndex++] = (byte)((value >> 24) & 0x000000FF);
    }
    private int GetInt()
    {
	    const int sz = 4;
	    int result = 0;	    
	    if (readIndex + sz <= writeIndex)
        {
		    // Same four-byte little-endian assembly as GetUInt; a set top bit in the last byte
		    // yields a negative int.
		    result = (int)((data[readIndex]) | (data[readIndex + 1] << 8) | (data[readIndex + 2] << 16) | (data[readIndex + 3] << 24));
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(float value)
    {
	    const int sz = sizeof(float);
	    GetDataSize(writeIndex + sz);   // 檢查空間.

	    // Float, long, ulong and double all go through BitConverter, so their byte order follows
	    // the platform.
	    byte[] myData = BitConverter.GetBytes(value);
        System.Array.Copy(myData, 0, data, writeIndex, sz);        // 複製資料進入.
	    writeIndex += sz;                         // 尺寸增加.
    }

    private float GetFloat()
    {
	    const int sz = 4;
	    float result = 0.0f;
	    if (readIndex + sz <= writeIndex)
        {
		    result = BitConverter.ToSingle(data, readIndex);
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(ulong value)
    {
	    const int sz = sizeof(ulong);
	    GetDataSize(writeIndex + sz);   // 檢查空間.
	    byte[] myData = BitConverter.GetBytes(value);
        System.Array.Copy(myData, 0, data, writeIndex, sz);        // 複製資料進入.
	    writeIndex += sz;                         // 尺寸增加.
    }
    private ulong GetULong()
    {
	    const int sz = 8;
	    ulong result = 0;
	    if (readIndex + sz <= writeIndex)
        {
		    result = BitConverter.ToUInt64(data, readIndex);
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(long value)
    {
	    const int sz = sizeof(long);
	    GetDataSize(writeIndex + sz);   // 檢查空間.
	    byte[] myData = BitConverter.GetBytes(value);
        System.Array.Copy(myData, 0, data, writeIndex, sz);        // 複製資料進入.
	    writeIndex += sz;                         // 尺寸增加.
    }
    private long GetLong()
    {
	    const int sz = 8;
	    long result = 0;
	    if (readIndex + sz <= writeIndex)
        {
		    result = BitConverter.ToInt64(data, readIndex);
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(double value)
    {
	    const int sz = sizeof(double);
	    GetDataSize(writeIndex + sz);   // 檢查空間.
	    byte[] myData = BitConverter.GetBytes(value);
        System.Array.Copy(myData, 0, data, writeIndex, sz);        // 複製資料進入.
	    writeIndex += sz;                         // 尺寸增加.
    }
    private double GetDouble()
    {
	    const int sz = 8;
	    double result = 0.0;
	    if (readIndex + sz <= writeIndex)
        {
		    result = BitConverter.ToDouble(data, readIndex);
		    readIndex += sz;
	    }
	    return result;
    }
    private void Add(string value)
    {
	    // Writes a ushort count of UTF-16 code units, then two bytes per unit; "ab" takes 6 bytes:
	    // 02 00 followed by 4 bytes of text.
	    Add((ushort)(value.Length));
	    int sz = value.Length * 2;
	    GetDataSize(writeIndex + sz);   // 檢查空間.
	    byte[] myData = Encoding.Unicode.GetBytes(value);
        System.Array.Copy(myData, 0, data, writeIndex, sz);        // 複製資料進入.
	    writeIndex += sz;                         // 尺寸增加.
    }

    private string GetString()
    {
	    // The length prefix is consumed even when the body is incomplete; in that case the result
	    // is empty and readIndex stays just past the prefix.
	    int sz = GetUShort() * 2;
	    string result = string.Empty;
	    if (readIndex + sz <= writeIndex)
        {
		    result = Encoding.Unicode.GetString(data, readIndex, sz);
		    readIndex += sz;
	    }
	    return result;
    }
    #endregion Private_Function

    #region Operator_overloading
    public void Add(object value)
    {
	    // Dispatch is by exact runtime type; a DateTime is written through
	    // DateTimeHelper.ToOADate, and the reading side consumes it with GetDouble.
	    Type t = value.GetType();
        if (t == TYPE_BOOL)
            Add((Boolean)value);
	    else if (t == TYPE_CHAR)
            Add((Char)value);
        else if (t == TYPE_SBYTE)
            Add((SByte)value);
        else if (t == TYPE_BYTE)
            Add((Byte)value);
        else if (t == TYPE_SHORT)
            Add((Int16)value);
        else if (t == TYPE_USHORT)
            Add((UInt16)value);
        else if (t == TYPE_INT)
            Add((int)value);
        else if (t == TYPE_UINT)
            Add((UInt32)value);
        else if (t == TYPE_LONG)
            Add((Int64)value);
        else if (t == TYPE_ULONG)
            Add((UInt64)value);
        else if (t == TYPE_FLOAT)
            Add((Single)value);
        else if (t == TYPE_DOUBLE)
            Add((Double)value);
        else if (t == TYPE_DATETIME)
            Add(DateTimeHelper.ToOADate((DateTime)value));
        else if (t == TYPE_STRING)
            Add((string)value);
        else
        {
            // Any other object is written as its public fields in the order GetFields returns
            // them; Get reads them in that same order, so the two sides stay aligned.
            FieldInfo[] fis = value.GetType().GetFields();
            foreach (var fi in fis)
            {
                // Arrays are written element by element with no length prefix; a null array writes
                // nothing, so the reader must already know the length.
                if (fi.FieldType.IsArray)
                {
                    var array = (Array)fi.GetValue(value);
                    if (array != null)
                    {
                        for (int j = 0; j < array.Length; j++)
                        {
                            Add(array.GetValue(j));
                        }
                    }
                }
                else if (!fi.IsLiteral)
                {
                    // Non-constant fields recurse through Add(object), so nested field types are
                    // flattened the same way.
                    Add(fi.GetValue(value));
                }
            }
        }
    }

    private void Get(ref object value)
    {
	    // The incoming value acts only as a type template; its content is replaced by what is
	    // read, and composite objects are filled in place.
	    Type t = value.GetType();
        if (t == TYPE_BOOL)
            value = GetBool();
        else if (t == TYPE_CHAR)
            value = GetChar();
        else if (t == TYPE_SBYTE)
            value = GetSByte();
        else if (t == TYPE_BYTE)
            value = GetByte();
        else if (t == TYPE_SHORT)
            value = GetShort();
        else if (t == TYPE_USHORT)
            value = GetUShort();
        else if (t == TYPE_INT)
            value = GetInt();
        else if (t == TYPE_UINT)
            value = GetUInt();
        else if (t == TYPE_LONG)
            value = GetLong();
        else if (t == TYPE_ULONG)
            value = GetULong();
        else if (t == TYPE_FLOAT)
            value = GetFloat();
        else if (t == TYPE_DOUBLE)
            value = GetDouble();
        else if (t == TYPE_DATETIME)
            value = DateTimeHelper.FromOADate(GetDouble());
        else if (t == TYPE_STRING)
            value = GetString();
        else
        {
            FieldInfo[] fis = value.GetType().GetFields();
            foreach (var fi in fis)
            {
                if (fi.FieldType.IsArray)
                {
                    var array = (Array)fi.GetValue(value);
                    if (array == null)
                    {
                        // A null array field is sized from an ArrayAttribute's size; with no such
                        // attribute it stays null, nothing is read for it, and later fields read
                        // from this position.
                        var attrs = fi.GetCustomAttributes(false);
                        int size = 0;
                        foreach (var attr in attrs)
                        {
                            if (attr.GetType() == typeof(ArrayAttribute))
                            {
                                size = ((ArrayAttribute)attr).size;
                                array = Array.CreateInstance(fi.FieldType.GetElementType(), size);
                                fi.SetValue(value, array);
                                break;
                            }
                        }
                    }
                    if (array != null)
                    {
                        for (int j = 0; j < array.Length; j++)
                        {
                            // Each element's current value acts as the type template, so a new
                            // array's default elements decide what type is read.
                            var a = array.GetValue(j);
                            Get(ref a);
                            array.SetValue(a, j);
                        }
                    }
                }
                else if (!fi.IsLiteral)
                {
                    // GetValue returns a boxed copy for value-type fields, so the read result must
                    // be written back with SetValue or it would be lost.
                    object val = fi.GetValue(value);
                    Get(ref val);
                    fi.SetValue(value, val);
                }
            }
        }
    }

    public T Get<T>(T defaultValue = default(T))
    {
	    object val = defaultValue;
	    // A null default, as for strings or classes, is replaced with an empty string or a new
	    // instance from a parameterless constructor, so Get has a runtime type to dispatch on.
	    if (val == null) val = typeof(T) == typeof(string) ? (object)string.Empty : Activator.CreateInstance<T>();
        Get(ref val);
	    return (T)val;
    }

    #endregion Operator_overloading

    #region Buffer
    /// <summary>
    /// byte陣列資料寫入。在索引值處位移length個單位的資料
    /// </summary>
    public void Add(byte[] value, int index, int length)
    {
	    // Invalid arguments are ignored silently with nothing written; index is the start offset
	    // within value, and index plus length must fit in value.
	    if (index < 0)	
		    return;         // 這個index是位移單位unit , 因為可能因為功能不同各個型別所佔單位大小不同.
	    if (length == 0)
		    return;
	    if (value == null)
		    return;
	    if (value.Length < (index + length))
		    return;

	    // Copies length raw bytes with no length prefix, so the reader needs the size from
	    // elsewhere.
	    GetDataSize(writeIndex + length);   // 檢查空間.
        System.Array.Copy(value, index, data, writeIndex, length);        // 複製資料進入.
        writeIndex += length;
    }

    /// <summary>
    /// byte陣列資料讀取. 一般是自己輸出用.
    /// </summary>	
    public byte[] GetBytes(int length, bool compressed = false)
    {
        byte[] ret_datas = null;

        // Returns null both for a zero length and when fewer than length unread bytes exist; in
        // both cases readIndex is unchanged.
        if (length == 0)
            return ret_datas;

	    if (readIndex + length <= writeIndex)   // 可以讀取範圍以內.
	    {
            if (compressed)     // 解壓縮
            {
                // length counts compressed bytes in the packet; the returned array is whatever
                // zlibUtils.DeCompress produces, and readIndex advances by the compressed length.
                ret_datas = zlibUtils.DeCompress(data, readIndex, length);
            }
            else                // 正常
            {
                ret_datas = new byte[length];
                System.Array.Copy(data, readIndex, ret_datas, 0, length);
            }
		    readIndex += length;
	    }

        return ret_datas;
    }

    /// <summary>
    /// 取得內部儲存的資料.
    /// </summary>
    public byte[] GetData()
    {
	    // Returns the internal array itself; its Length is the capacity, so callers must bound it
	    // with the cursors.
	    return data;
    }
    #endregion Buffer

    #region Action
    /// <summary>
    /// 將現存的所有封包做加密處理.
    /// </summary>
    public void XOR(byte code)
    {
	    // Covers the whole backing array, including unread, already read and unused capacity
	    // bytes.
	    for (int i = 0; i < data.Length; i++)
		    data[i] ^= code;
    }

    /// <summary>
    /// 將指定尺寸(自尾段算起)封包做加密處理.
    /// </summary>
    public void XOR(byte code, int sz)
    {
	    // Changes only the last sz written bytes; applying the same code twice restores them,
	    // since 0x12 ^ 0x5A is 0x48 and 0x48 ^ 0x5A is 0x12.
	    for (int i = writeIndex - sz; i < writeIndex; i++)
		    data[i] ^= code;
    }

    /// <summary>
    /// 將其他封包，依照特定長度加到目前的封包.
    /// </summary>
    public void Add(Packet src, int length)
    {
	    // Check
	    if (length <= 0)
		    return;

	    // Only src's unread bytes count, and the copy consumes them by advancing src.readIndex.
	    if (src.Length < length)
		    return;

	    GetDataSize(writeIndex + length);   // 檢查空間.

	    // Copy
	    System.Array.Copy(src.data, src.readIndex, data, writeIndex, length);

	    // Move
	    src.readIndex += length;
	    writeIndex += length;
    }
    #endregion Action
}

public class ProtocolRecorder : MonoSingleton<ProtocolRecorder>
{
    /// <summary>
    /// Records grouped by the socket string passed to Record, kept in arrival order.
    /// </summary>
    Dictionary<string, List<sTimeRecord>> rec = new Dictionary<string, List<sTimeRecord>>();

    private void Awake()
    {
        // Keeps the recorder object alive across scene loads, so records collected before a scene
        // change are not lost.
        DontDestroyOnLoad(gameObject);
    }

    public void Record(string socket, double time, int value1 = 0, int value2 = 0, int value3 = 0)
    {
        sTimeRecord rd = new sTimeRecord();
        rd.recTime = time;
        rd.value1 = value1;
        rd.value2 = value2;
        rd.value3 = value3;

        // The first record for a socket creates its list; later records append to it.
        if (rec.ContainsKey(socket))
        {
            var list = rec[socket];
            list.Add(rd);
            rec[socket] = list;
        }
        else
        {
            List<sTimeRecord> list = new List<sTimeRecord>();
            list.Add(rd);
            rec.Add(socket, list);
        }
    }

    public void Save()
    {
        StringBuilder builder = new StringBuilder();

        sTimeRecord maxrd = new sTimeRecord();
        int fcount = 0;
        double all = 0;

        // Every key is visited, but only "PlayEffect" records produce output lines, one per
        // record.
        foreach (var pair in rec)
        {
            fcount = 0;
            all = 0;
            all = 0;
            maxrd.recTime = 0;
            foreach (sTimeRecord rd in pair.Value)
            {
                all += rd.recTime;
                fcount++;
                if (rd.recTime >= maxrd.recTime)
                    maxrd = rd;

                if(pair.Key == "PlayEffect")
                    builder.Append(pair.Key + " 時間: " + rd.recTime.ToString() + " 編號: " + rd.value1.ToString() + " 次數: " + rd.value2.ToString() + " 項次: " + rd.value3.ToString()).AppendLine();
            }
        }

        // StreamWriter replaces any existing file at this path, which lies under
        // Application.dataPath.
        using (StreamWriter outfile = new StreamWriter(Application.dataPath + "/ProtocolRecInfo.txt"))
        {
            // Serializing the whole text as one JSON string writes it quoted, with the line breaks
            // escaped, rather than as plain lines.
            var plainTextBytes = Newtonsoft.Json.JsonConvert.SerializeObject(builder.ToString(), Newtonsoft.Json.Formatting.Indented);
            outfile.Write(plainTextBytes);
        }
    }
}
