/*
 * Builds packs of individually zlib-compressed files, and unpacks them while the download is still
 * running. GeneratePack compresses each ZSourceData, then writes the header and info block
 * followed by the compressed data. On the download side, StartDownload drives one ZlibFilesPack
 * per attempt from a coroutine. CheckUpdate polls the HttpDownloader and passes each chunk to
 * ReadData, which buffers the info block and then streams each file's cmpSize bytes through its
 * own ZSectionDecomp into a file under savePath. DoFinish then checks that every file arrived
 * whole.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using ComponentAce.Compression.Libs.zlib;
using UnityEngine;

public class ZFileInfo
{
    public string name;
    public int cmpSize;
    public int rawSize;

    /// <summary>
    /// Returns the bytes consumed, which is 2 + the name's bytes + 8, e.g. 12 for a two-byte name.
    /// </summary>
    public int Load(byte[] data, int off)
    {
        int pos = off;
        name = ZlibFilesPack.readstr(data, ref pos);
        cmpSize = ZlibFilesPack.readint(data, pos);
        pos += 4;
        rawSize = ZlibFilesPack.readint(data, pos);
        pos += 4;
        return pos - off;
    }

    public void Save(Stream sm)
    {
        ZlibFilesPack.writestr(sm, name);
        ZlibFilesPack.writeint(sm, cmpSize);
        ZlibFilesPack.writeint(sm, rawSize);
    }

    internal int getsavedsize()
    {
        // 10 is the 2-byte name length plus the two 4-byte sizes.
        int size = 10;
        size += Encoding.UTF8.GetByteCount(name);
        return size;
    }
}

public class ZPackHeader
{
    public int infosSize;
    public int fileNum;

    public ZFileInfo[] ReadInfos(byte[] data, int off, int len)
    {
        // Returns null until the whole info block is in data, so the caller keeps buffering and
        // calls again; the counts are re-read on each call.
        if (len < 8)
            return null;
        if (off < 0 || off + len > data.Length)
            return null;
        infosSize = ZlibFilesPack.readint(data, off);
        fileNum = ZlibFilesPack.readint(data, off + 4);
        off += 8;
        // infosSize includes the 8 header bytes and is compared against everything buffered so
        // far.
        if (infosSize > len)
            return null;
        ZFileInfo[] infos = new ZFileInfo[fileNum];
        for (int i = 0; i < fileNum; i++)
        {
            infos[i] = new ZFileInfo();
            int sz = infos[i].Load(data, off);
            off += sz;
        }
        return infos;
    }
}

public class ZSourceData
{
    /// <summary>
    /// Input for GeneratePack: the caller sets name and data, and compress fills cmpdata.
    /// </summary>
    public string name;
    public byte[] data;
    internal byte[] cmpdata;

    internal void compress()
    {
        MemoryStream ms = new MemoryStream();
        ZOutputStream zout = new ZOutputStream(ms, zlibConst.Z_DEFAULT_COMPRESSION);
        zout.Write(data, 0, data.Length);
        zout.finish();
        zout.Flush();
        // Read after finish so the zlib trailer is included; getinfo needs compress to have run
        // first.
        cmpdata = ms.ToArray();
        zout.Close();
    }

    internal ZFileInfo getinfo()
    {
        ZFileInfo info = new ZFileInfo();
        info.name = name;
        info.cmpSize = cmpdata.Length;
        info.rawSize = data.Length;
        return info;
    }
}

// .raw Format
// [ 4 bytes : total info size ] [ 4 bytes : file number ]
// [ file information ] [ file information ] ... [ compressed file binary data ] [ compressed file binary data ] ...
// each file information :
// [ 2 bytes : file name length ][ n bytes : file name string ][ 4 bytes : cmp File size ] [ 4 bytes : file size ]
public class ZlibFilesPack
{
    enum UnpackState
    {
        None,
        ReadInfos,
        ReadFiles,
        Done,
    }

    const int zip_buffer_size = 4096;
    const int http_buffer_size = 32768; // 32k
    const int max_info_size = 51200; // 50k

    public string downloadPath;
    public string savePath;
    public string extension;
    UnpackState upstate = UnpackState.None;

    /// <summary>
    /// Bytes of the info block buffered so far in rmdata.
    /// </summary>
    int rmsize = 0;
    /// <summary>
    /// Sized to max_info_size, the same limit GeneratePack enforces, so a valid info block always
    /// fits.
    /// </summary>
    byte[] rmdata = new byte[max_info_size];
    ZPackHeader zPackHeader = new ZPackHeader();
    int nowf = 0;               // now file index
    int frcvsz = 0;             // file received compressed size
    ZFileInfo[] zFileInfo;      // all files info
    ZSectionDecomp decompressStream;
    HttpDownloader downloader;
    string savefile;
    float startTime;
    float readTime;
    bool doFirst;

    public ZlibFilesPack(string downloadPath, string savePath, string extension)
    {
        this.downloadPath = downloadPath;
        this.savePath = savePath;
        this.extension = extension;
        downloader = new HttpDownloader(http_buffer_size);
        downloader.StartDownload(this.downloadPath);
        startTime = Time.time;
    }

    internal static int readword(byte[] data, int off)
    {
        // Little-endian 16-bit value from 0 to 65535; readint is the 32-bit form, and writeword
        // and writeint write the same byte order.
        int wd = data[off] + (data[off + 1] << 8);
        return wd;
    }

    internal static int readint(byte[] data, int off)
    {
        int i = data[off] + (data[off + 1] << 8) + (data[off + 2] << 16) + (data[off + 3] << 24);
        return i;
    }

    internal static string readstr(byte[] data, ref int off)
    {
        int wd = readword(data, off);
        off = off + 2;
        string s = Encoding.UTF8.GetString(data, off, wd);
        off = off + wd;
        return s;
    }

    internal static void writeword(Stream sm, int wd)
    {
        sm.WriteByte((byte)(wd & 0xff));
        sm.WriteByte((byte)(wd >> 8));
    }

    internal static void writeint(Stream sm, int i)
    {
        sm.WriteByte((byte)(i & 0xff));
        sm.WriteByte((byte)((i >> 8) & 0xff));
        sm.WriteByte((byte)((i >> 16) & 0xff));
        sm.WriteByte((byte)((i >> 24) & 0xff));
    }

    internal static void writestr(Stream sm, string s)
    {
        byte[] ss = Encoding.UTF8.GetBytes(s);
        // The length is stored in 16 bits to match readword.
        ushort len = (ushort)ss.Length;
        sm.WriteByte((byte)(len & 0xff));
        sm.WriteByte((byte)(len >> 8));
        sm.Write(ss, 0, ss.Length);
    }

    public static void GeneratePack(string savepath, ZSourceData[] zsrc)
    {
        ZPackHeader zPackHeader = new ZPackHeader();
        // Starts at 8 to count the infosSize and fileNum fields, which the total includes.
        zPackHeader.infosSize = 8;
        zPackHeader.fileNum = zsrc.Length;
        ZFileInfo[] zFileInfo = new ZFileInfo[zsrc.Length];
        for (int i = 0; i < zsrc.Length; i++)
        {
            zsrc[i].compress();
            zFileInfo[i] = zsrc[i].getinfo();
            zPackHeader.infosSize += zFileInfo[i].getsavedsize();
        }

        Stream outfile = FileHelper.Create(savepath);
        writeint(outfile, zPackHeader.infosSize);
        writeint(outfile, zPackHeader.fileNum);
        for (int i = 0; i < zFileInfo.Length; i++)
        {
            zFileInfo[i].Save(outfile);
        }
        // Confirms that the written info block matches the computed size and fits the unpacker's
        // buffer before any file data is written.
        if (outfile.Position != zPackHeader.infosSize || zPackHeader.infosSize > max_info_size)
            throw new Exception("ZlibFilesPack infos size not match");
        for (int i = 0; i < zsrc.Length; i++)
        {
            outfile.Write(zsrc[i].cmpdata, 0, zsrc[i].cmpdata.Length);
        }
        outfile.Flush();
        outfile.Dispose();
    }

    void DoFirstConnect(DownloaderResult downloaderResult)
    {
        // once doFirst
        if (!doFirst)
        {
            // Connected comes back after every chunk; only the first time switches upstate from
            // None, and until then ReadData ignores data.
            doFirst = true;
            upstate = UnpackState.ReadInfos;
            downloaderResult.contentSize = downloader.contentSize;
        }
    }

    void ReadData(byte[] data, int off, int len)
    {
        switch (upstate)
        {
            case UnpackState.ReadInfos:
                {
                    // Copies only what still fits in rmdata; the rest of the chunk is handled once
                    // the info block parses.
                    int sz = (len > (rmdata.Length - rmsize)) ? (rmdata.Length - rmsize) : len;
                    Array.Copy(data, off, rmdata, rmsize, sz);
                    rmsize += sz;
                    zFileInfo = zPackHeader.ReadInfos(rmdata, 0, rmsize);
                    if (zFileInfo != null)
                    {
                        upstate = UnpackState.ReadFiles;
                        nowf = 0;
                        frcvsz = 0;
                        decompressStream = null;
                        // If the chunk reached past the info block, the excess is file data.
                        // Example: infosSize 100, an empty buffer and a 32768-byte chunk give sz
                        // 32768 and rmsize 32768, so the call continues at off + 100 with 32668
                        // bytes.
                        if (rmsize + len - sz > zPackHeader.infosSize)
                            ReadData(data, (off + sz) + zPackHeader.infosSize - rmsize, rmsize + len - sz - zPackHeader.infosSize);
                    }
                    else if (rmsize >= rmdata.Length)
                    {
                        // The buffer is full and still holds no complete info block, so the header
                        // cannot be used.
                        throw new Exception("info error: " + downloadPath);
                    }
                    break;
                }
            case UnpackState.ReadFiles:
                {
                    if (decompressStream == null)
                    {
                        // Names come from the download, so a rooted name or one with a '..' part
                        // is refused before any file is created.
                        if (!IsRelativeName(zFileInfo[nowf].name))
                            throw new Exception("file name error: " + downloadPath);
                        // savePath is joined by plain concatenation, so it must end with a
                        // separator; e.g. savePath 'out/', name 'a/b' and extension 'dat' give
                        // 'out/a/b.dat'.
                        savefile = savePath + zFileInfo[nowf].name;
                        // adapt for ResourceList
                        if (zFileInfo[nowf].name == "ResourceList")
                            savefile += ".txt";
                        else if (!string.IsNullOrEmpty(extension))
                            savefile += ("." + extension);
                        decompressStream = new ZSectionDecomp(zip_buffer_size, FileHelper.Create(savefile));
                    }
                    // sz is what the current file still needs; rsz is what this chunk can give it.
                    int sz = zFileInfo[nowf].cmpSize - frcvsz;
                    int rsz = (sz > len) ? len : sz;
                    decompressStream.Write(data, off, rsz);
                    off += rsz;
                    frcvsz += rsz;
                    // The file is complete when this chunk covers its remaining bytes. Inflation
                    // is then drained, the output size is read before Close, and that size is
                    // checked against rawSize.
                    if (sz <= len)
                    {
                        decompressStream.Finish();
                        int raw_size = decompressStream.DecompSize;
                        decompressStream.Close();
                        decompressStream = null;
                        if (zFileInfo[nowf].rawSize != raw_size)
                        {
                            throw new Exception("decompress file size error");
                        }
                        nowf++;
                        frcvsz = 0;
                    }
                    // Bytes beyond the current file belong to the next file and are handled by
                    // recursing with the rest of the chunk.
                    if (sz < len)
                    {
                        ReadData(data, off, len - sz);
                    }
                    break;
                }
        }
    }

    static bool IsRelativeName(string name)
    {
        if (string.IsNullOrEmpty(name) || Path.IsPathRooted(name))
            return false;
        foreach (string part in name.Split('/', '\\'))
        {
            if (part == "..")
                return false;
        }
        return true;
    }

    void DoFinish()
    {
        // Done is valid only when every file was completed and none is half-written.
        if (nowf != zPackHeader.fileNum || decompressStream != null)
            throw new Exception("pake file size error");
        upstate = UnpackState.Done;
    }

    void Close()
    {
        if (downloader != null)
        {
            downloader.Close();
            downloader = null;
        }
        // Closing a partly written file's decompressor also closes its file stream.
        if (decompressStream != null)
        {
            decompressStream.Close();
            decompressStream = null;
        }
    }

    /// <summary>
    /// Check and return is done
    /// </summary>
    bool CheckUpdate(DownloaderResult downloaderResult)
    {
        bool done = false;
        switch (downloader.state)
        {
            case HttpDownloadState.Connecting:
                if(downloaderResult.connectTimeout > 0 && Time.time > (startTime + downloaderResult.connectTimeout))
                {
                    done = true;
                    downloaderResult.error = "connect timeout";
                }
                break;
            case HttpDownloadState.Connected:
                // Each Connected issues the next read, and readTime restarts the read timeout.
                DoFirstConnect(downloaderResult);
                readTime = Time.time;
                downloader.AsyncRead();
                break;
            case HttpDownloadState.Reading:
                if (downloaderResult.readTimeout > 0 && Time.time > (readTime + downloaderResult.readTimeout))
                {
                    done = true;
                    downloaderResult.error = "read timeout";
                }
                break;
            case HttpDownloadState.HasRead:
                downloaderResult.downloadedSize = downloader.downloadedSize;
                byte[] data;
                int size;
                if (downloader.GetReadData(out data, out size))
                {
                    try
                    {
                        // Any parsing, naming or size error ends the attempt through the catch,
                        // which marks it done with the message.
                        ReadData(data, 0, size);
                    }
                    catch (Exception e)
                    {
                        done = true;
                        downloaderResult.error = e.Message;
                        downloaderResult.callStack = e.StackTrace;
                    }
                }
                break;
            case HttpDownloadState.Done:
                downloaderResult.downloadedSize = downloader.downloadedSize;
                // error is cleared first, so only a DoFinish failure marks a completed download as
                // failed and triggers a retry.
                done = true;
                downloaderResult.error = null;
                try
                {
                    DoFinish();
                }
                catch (Exception e)
                {
                    downloaderResult.error = e.Message;
                    downloaderResult.callStack = e.StackTrace;
                }
                break;
            case HttpDownloadState.Error:
                done = true;
                downloaderResult.error = downloader.error;
                break;
        }
        return done;
    }

    public static IEnumerator StartDownload(DownloaderResult downloaderResult, string downloadPath, string savePath, string extension, int retryTimes)
    {
        Debug.LogError("Start ZlibFilesPack : " + downloadPath + " " + savePath);
        downloaderResult.isDone = false;

        // Each attempt downloads the whole pack again into a new instance; retryTimes 1 allows two
        // attempts.
        for (int retry = 0; retry <= retryTimes; retry++)
        {
            downloaderResult.error = null;
            ZlibFilesPack unpacker = new ZlibFilesPack(downloadPath, savePath, extension);
            yield return null;

            while (!unpacker.CheckUpdate(downloaderResult) && !downloaderResult.isCancel)
            {
                yield return null;
            }

            yield return null;

            try
            {
                unpacker.Close();
            }
            catch (Exception e)
            {
                downloaderResult.error = e.Message;
                downloaderResult.callStack = e.StackTrace;
            }

            // Stops on success or cancel; otherwise it waits a frame before the next attempt.
            if (downloaderResult.isCancel || downloaderResult.error == null)
                break;
            yield return null; // sleep a while ...
        }

        downloaderResult.isDone = true;
    }
}
