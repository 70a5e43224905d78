// Stand-in for the game's server. It listens on 127.0.0.1, frames commands as src/ClientSocket.cs does,
// prints every command that it receives and answers from a reply file (replies/50-login.txt, whose top describes
// the format). It computes nothing of the game: the reply file is the input of a run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// A command's frame as src/ClientSocket.cs writes and reads it: header bytes 123 125, a UInt16 length
    /// (little-endian) that counts the 6-byte header, main kind, sub kind, then the body; every byte of the
    /// frame XOR 168 on the wire.
    /// </summary>
    public static class Frame
    {
        public const byte Xor = 168;
        public const int HeaderLength = 6;
        public const byte Header1 = 123;
        public const byte Header2 = 125;

        /// <summary>The wire bytes of one command.</summary>
        public static byte[] Encode(byte main, byte sub, byte[] body)
        {
            int len = body == null ? 0 : body.Length;
            if (HeaderLength + len > ushort.MaxValue)
                throw new ArgumentException("body too long: " + len);
            byte[] wire = new byte[HeaderLength + len];
            wire[0] = Header1;
            wire[1] = Header2;
            wire[2] = (byte)((HeaderLength + len) & 0xFF);
            wire[3] = (byte)(((HeaderLength + len) >> 8) & 0xFF);
            wire[4] = main;
            wire[5] = sub;
            if (len > 0)
                Array.Copy(body, 0, wire, HeaderLength, len);
            for (int i = 0; i < wire.Length; i++)
                wire[i] ^= Xor;
            return wire;
        }

        /// <summary>
        /// Reads one command from wire bytes (still XORed) at offset. Returns the bytes it used; 0 when the
        /// command is not complete yet; -1 when the header is wrong (the client's reader then drops what it
        /// holds).
        /// </summary>
        public static int Decode(byte[] wire, int offset, int count, out byte main, out byte sub, out byte[] body)
        {
            main = 0;
            sub = 0;
            body = null;
            if (count < HeaderLength)
                return 0;
            if ((byte)(wire[offset] ^ Xor) != Header1 || (byte)(wire[offset + 1] ^ Xor) != Header2)
                return -1;
            int length = (byte)(wire[offset + 2] ^ Xor) | ((byte)(wire[offset + 3] ^ Xor) << 8);
            if (length < HeaderLength)
                return -1;
            if (count < length)
                return 0;
            main = (byte)(wire[offset + 4] ^ Xor);
            sub = (byte)(wire[offset + 5] ^ Xor);
            body = new byte[length - HeaderLength];
            for (int i = 0; i < body.Length; i++)
                body[i] = (byte)(wire[offset + HeaderLength + i] ^ Xor);
            return length;
        }
    }

    /// <summary>One command to send: main, sub and its body.</summary>
    public class Reply
    {
        public byte main;
        public byte sub;
        public MemoryStream body = new MemoryStream();
        /// <summary>The body offsets of the values "date now", written with the time that the reply is sent.</summary>
        public List<int> now = new List<int>();
    }

    /// <summary>A condition on a received body: the value written at offset equals these bytes.</summary>
    public class Condition
    {
        public int offset;
        public byte[] value;

        public bool Holds(byte[] body)
        {
            if (offset + value.Length > body.Length)
                return false;
            for (int i = 0; i < value.Length; i++)
            {
                if (body[offset + i] != value[i])
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// An entry of the reply file: what it answers (main, sub, conditions) and what it sends. A named
    /// block answers nothing itself: entries send its commands with "use NAME".
    /// </summary>
    public class Entry
    {
        public bool connect;
        public string block;
        public byte main;
        public byte sub;
        public List<Condition> conditions = new List<Condition>();
        public List<Reply> replies = new List<Reply>();
        public int line;
        /// <summary>A command that the connection must have received before ("after MAIN SUB [at ...]"), or null.</summary>
        public Entry after;

        /// <summary>Whether the entry answers this command, on a connection that received the earlier commands before.</summary>
        public bool Matches(byte main, byte sub, byte[] body, List<(byte main, byte sub, byte[] body)> earlier)
        {
            if (connect || block != null || this.main != main || this.sub != sub)
                return false;
            foreach (Condition condition in conditions)
            {
                if (!condition.Holds(body))
                    return false;
            }
            return after == null || earlier.Exists(r => after.Matches(r.main, r.sub, r.body, earlier));
        }
    }

    /// <summary>
    /// The reply file (format at the top of stubs/GameServer/replies/50-login.txt). Values are written as
    /// src/Packet.cs writes them: integers and floats little-endian, bool one byte, a string as a UInt16
    /// count of UTF-16 units then the units (UTF-16LE), a date as its OLE Automation date (a double).
    /// </summary>
    public class ReplyFile
    {
        public List<Entry> entries = new List<Entry>();

        /// <summary>A reply file, or a folder whose .txt files are read in name order as one file.</summary>
        public static ReplyFile Load(string path)
        {
            if (!Directory.Exists(path))
                return Parse(File.ReadAllLines(path, Encoding.UTF8));
            string[] files = Directory.GetFiles(path, "*.txt");
            Array.Sort(files, StringComparer.Ordinal);
            List<string> lines = new List<string>();
            foreach (string file in files)
                lines.AddRange(File.ReadAllLines(file, Encoding.UTF8));
            return Parse(lines.ToArray());
        }

        public static ReplyFile Parse(string[] lines)
        {
            ReplyFile file = new ReplyFile();
            Entry entry = null;
            Reply reply = null;
            for (int n = 0; n < lines.Length; n++)
            {
                List<string> tokens = Tokenize(lines[n], n + 1);
                if (tokens.Count == 0)
                    continue;
                try
                {
                    int i = 0;
                    switch (tokens[0])
                    {
                        case "connect":
                            entry = new Entry { connect = true, line = n + 1 };
                            file.entries.Add(entry);
                            reply = null;
                            i = 1;
                            break;
                        case "on":
                            entry = new Entry { main = ParseByte(tokens[1]), sub = ParseByte(tokens[2]), line = n + 1 };
                            file.entries.Add(entry);
                            reply = null;
                            i = 3;
                            Entry conditioned = entry;
                            while (i < tokens.Count)
                            {
                                if (tokens[i] == "after" && entry.after == null)
                                {
                                    conditioned = entry.after = new Entry { main = ParseByte(tokens[i + 1]), sub = ParseByte(tokens[i + 2]) };
                                    i += 3;
                                    continue;
                                }
                                if (tokens[i] != "at")
                                    throw new FormatException("expected 'at', found '" + tokens[i] + "'");
                                Condition condition = new Condition { offset = int.Parse(tokens[i + 1], CultureInfo.InvariantCulture) };
                                MemoryStream value = new MemoryStream();
                                i = WriteValue(tokens, i + 2, value);
                                condition.value = value.ToArray();
                                conditioned.conditions.Add(condition);
                            }
                            break;
                        case "block":
                            entry = new Entry { block = tokens[1], line = n + 1 };
                            file.entries.Add(entry);
                            reply = null;
                            i = 2;
                            break;
                        case "use":
                            {
                                if (entry == null)
                                    throw new FormatException("'use' before any 'on', 'connect' or 'block'");
                                Entry block = file.entries.Find(e => e.block == tokens[1]);
                                if (block == null)
                                    throw new FormatException("no block '" + tokens[1] + "' above");
                                entry.replies.AddRange(block.replies);
                                reply = null;
                                i = 2;
                            }
                            break;
                        case "send":
                            if (entry == null)
                                throw new FormatException("'send' before any 'on', 'connect' or 'block'");
                            reply = new Reply { main = ParseByte(tokens[1]), sub = ParseByte(tokens[2]) };
                            entry.replies.Add(reply);
                            i = 3;
                            break;
                        default:
                            if (reply == null)
                                throw new FormatException("values before any 'send'");
                            break;
                    }
                    if (tokens[0] == "connect" || tokens[0] == "block" || tokens[0] == "use")
                    {
                        if (i < tokens.Count)
                            throw new FormatException("unexpected '" + tokens[i] + "'");
                    }
                    else if (tokens[0] != "on")
                    {
                        while (i < tokens.Count)
                        {
                            if (tokens[i] == "date" && i + 1 < tokens.Count && tokens[i + 1] == "now")
                                reply.now.Add((int)reply.body.Length);
                            i = WriteValue(tokens, i, reply.body);
                        }
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentOutOfRangeException)
                {
                    throw new FormatException("reply file line " + (n + 1) + ": " + ex.Message, ex);
                }
            }
            return file;
        }

        /// <summary>Splits a line into words; a "quoted string" is one word (with \" and \\); # starts a comment.</summary>
        static List<string> Tokenize(string line, int lineNumber)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                char c = line[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '#')
                {
                    break;
                }
                else if (c == '"')
                {
                    StringBuilder text = new StringBuilder("\"");
                    i++;
                    while (true)
                    {
                        if (i >= line.Length)
                            throw new FormatException("reply file line " + lineNumber + ": unclosed string");
                        if (line[i] == '\\' && i + 1 < line.Length)
                        {
                            text.Append(line[i + 1]);
                            i += 2;
                        }
                        else if (line[i] == '"')
                        {
                            i++;
                            break;
                        }
                        else
                        {
                            text.Append(line[i++]);
                        }
                    }
                    tokens.Add(text.ToString());
                }
                else
                {
                    int start = i;
                    while (i < line.Length && !char.IsWhiteSpace(line[i]) && line[i] != '#')
                        i++;
                    tokens.Add(line.Substring(start, i - start));
                }
            }
            return tokens;
        }

        static byte ParseByte(string text)
        {
            return (byte)ParseInteger(text, 0, byte.MaxValue);
        }

        static long ParseInteger(string text, long min, long max)
        {
            long value = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (value < min || value > max)
                throw new OverflowException(text + " is out of range");
            return value;
        }

        /// <summary>
        /// Writes the typed value at tokens[i] ("TYPE VALUE", or "TYPE*N VALUE" for N copies) and returns
        /// the index after it.
        /// </summary>
        static int WriteValue(List<string> tokens, int i, MemoryStream output)
        {
            if (i + 1 >= tokens.Count)
                throw new FormatException("a value is missing after '" + tokens[i] + "'");
            string type = tokens[i];
            string text = tokens[i + 1];
            int copies = 1;
            int star = type.IndexOf('*');
            if (star >= 0)
            {
                copies = int.Parse(type.Substring(star + 1), CultureInfo.InvariantCulture);
                type = type.Substring(0, star);
            }
            byte[] bytes = Encode(type, text);
            for (int c = 0; c < copies; c++)
                output.Write(bytes, 0, bytes.Length);
            return i + 2;
        }

        /// <summary>One value in src/Packet.cs's encoding.</summary>
        public static byte[] Encode(string type, string text)
        {
            switch (type)
            {
                case "u8": return new byte[] { (byte)ParseInteger(text, byte.MinValue, byte.MaxValue) };
                case "i8": return new byte[] { (byte)(sbyte)ParseInteger(text, sbyte.MinValue, sbyte.MaxValue) };
                case "u16": return BitConverter.GetBytes((ushort)ParseInteger(text, ushort.MinValue, ushort.MaxValue));
                case "i16": return BitConverter.GetBytes((short)ParseInteger(text, short.MinValue, short.MaxValue));
                case "u32": return BitConverter.GetBytes((uint)ParseInteger(text, uint.MinValue, uint.MaxValue));
                case "i32": return BitConverter.GetBytes((int)ParseInteger(text, int.MinValue, int.MaxValue));
                case "u64": return BitConverter.GetBytes(ulong.Parse(text, CultureInfo.InvariantCulture));
                case "i64": return BitConverter.GetBytes(ParseInteger(text, long.MinValue, long.MaxValue));
                case "f32": return BitConverter.GetBytes(float.Parse(text, CultureInfo.InvariantCulture));
                case "f64": return BitConverter.GetBytes(double.Parse(text, CultureInfo.InvariantCulture));
                case "bool":
                    if (text != "true" && text != "false")
                        throw new FormatException("bool takes true or false, not '" + text + "'");
                    return new byte[] { (byte)(text == "true" ? 1 : 0) };
                case "date":
                    DateTime date = text == "now"
                        ? DateTime.Now
                        : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                    return BitConverter.GetBytes(date.ToOADate());
                case "str":
                    {
                        if (!text.StartsWith("\""))
                            throw new FormatException("str takes a \"quoted\" string, not '" + text + "'");
                        string value = text.Substring(1);
                        byte[] units = Encoding.Unicode.GetBytes(value);
                        byte[] bytes = new byte[2 + units.Length];
                        bytes[0] = (byte)(value.Length & 0xFF);
                        bytes[1] = (byte)((value.Length >> 8) & 0xFF);
                        Array.Copy(units, 0, bytes, 2, units.Length);
                        return bytes;
                    }
                case "bytes":
                    if (text == "-")
                        return new byte[0];
                    return Convert.FromHexString(text);
                default:
                    throw new FormatException("unknown type '" + type + "'");
            }
        }

        /// <summary>The connect entry, or null.</summary>
        public Entry Connect()
        {
            return entries.Find(e => e.connect);
        }

        /// <summary>The first entry, in file order, that answers this command on a connection that received the earlier
        /// commands before; null when none does.</summary>
        public Entry Find(byte main, byte sub, byte[] body, List<(byte main, byte sub, byte[] body)> earlier)
        {
            return entries.Find(e => e.Matches(main, sub, body, earlier));
        }
    }

    public static class Program
    {
        /// <summary>The port that the shipped server list (ResourcesAndroid/ServerList.txt in src/PatchTree) names.</summary>
        public const int DefaultPort = 9100;

        static ReplyFile replies;
        static int clientCount = 0;

        /// <summary>Arguments, in any order: the port (a number) and the reply file's or folder's path (default: the folder replies beside the program).</summary>
        public static int Main(string[] args)
        {
            int port = DefaultPort;
            string path = Path.Combine(AppContext.BaseDirectory, "replies");
            foreach (string arg in args)
            {
                int value;
                if (int.TryParse(arg, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                    port = value;
                else
                    path = arg;
            }

            try
            {
                replies = ReplyFile.Load(path);
            }
            catch (Exception ex) when (ex is IOException || ex is FormatException || ex is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("GameServer: " + ex.Message);
                return 1;
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.Error.WriteLine("GameServer: listening on 127.0.0.1:" + port + ", replies from " + path + " (" + replies.entries.Count + " entries)");

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                int id = Interlocked.Increment(ref clientCount);
                Thread thread = new Thread(() => Serve(client, id));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        static void Serve(TcpClient client, int id)
        {
            Console.Error.WriteLine("GameServer: client " + id + " connected");
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    Entry connect = replies.Connect();
                    if (connect != null)
                        Send(stream, connect, id);

                    byte[] buffer = new byte[64 * 1024];
                    int count = 0;
                    List<(byte main, byte sub, byte[] body)> earlier = new List<(byte main, byte sub, byte[] body)>();
                    while (true)
                    {
                        if (count == buffer.Length)
                            Array.Resize(ref buffer, buffer.Length * 2);
                        int read = stream.Read(buffer, count, buffer.Length - count);
                        if (read <= 0)
                            break;
                        count += read;

                        int offset = 0;
                        while (true)
                        {
                            byte main, sub;
                            byte[] body;
                            int used = Frame.Decode(buffer, offset, count - offset, out main, out sub, out body);
                            if (used == 0)
                                break;
                            if (used < 0)
                            {
                                Console.Error.WriteLine("GameServer: client " + id + " sent a bad header; its buffered bytes are dropped");
                                offset = count;
                                break;
                            }
                            offset += used;
                            Console.WriteLine("recv " + main + " " + sub + " " + (body.Length == 0 ? "-" : Convert.ToHexString(body)));
                            Entry entry = replies.Find(main, sub, body, earlier);
                            earlier.Add((main, sub, body));
                            if (entry != null)
                                Send(stream, entry, id);
                        }
                        Array.Copy(buffer, offset, buffer, 0, count - offset);
                        count -= offset;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (SocketException)
            {
            }
            Console.Error.WriteLine("GameServer: client " + id + " disconnected");
        }

        static void Send(NetworkStream stream, Entry entry, int id)
        {
            foreach (Reply reply in entry.replies)
            {
                byte[] body = reply.body.ToArray();
                foreach (int offset in reply.now)
                    BitConverter.GetBytes(DateTime.Now.ToOADate()).CopyTo(body, offset);
                byte[] wire = Frame.Encode(reply.main, reply.sub, body);
                stream.Write(wire, 0, wire.Length);
                Console.Error.WriteLine("GameServer: client " + id + " sent " + reply.main + " " + reply.sub + " (" + (wire.Length - Frame.HeaderLength) + " bytes, reply file line " + entry.line + ")");
            }
        }
    }
}
