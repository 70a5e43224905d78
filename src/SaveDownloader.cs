/*
 * Downloads one URL to a file inside a Unity coroutine, optionally inflating the data through
 * ZSectionDecomp as it arrives. StartDownload builds a SaveDownloader for each attempt and calls
 * CheckUpdate once per frame. CheckUpdate drives the HttpDownloader state machine and reports
 * progress into a shared DownloaderResult. After each attempt the coroutine closes the
 * SaveDownloader and retries on error. The file is opened on the first Connected state, and every
 * later chunk goes to it or to the decompressor that owns it.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared between the coroutine and its caller: the caller sets isCancel and watches isDone, error
/// and the sizes. Timeouts are in seconds of Time.time, and zero or less turns them off.
/// </summary>
public class DownloaderResult
{
    public DownloaderResult(float connectTimeout, float readTimeout)
    {
        this.connectTimeout = connectTimeout;
        this.readTimeout = readTimeout;
    }

    public bool isDone { get; internal set; }
    public string error { get; internal set; }
    public string callStack { get; internal set; }
    public int contentSize { get; internal set; }
    public int downloadedSize { get; internal set; }
    public float connectTimeout;
    public float readTimeout;
    public bool isCancel;

    /// <summary>
    /// Clears the results and the cancel flag but keeps the timeouts, so one object can serve
    /// another run.
    /// </summary>
    public void Reset()
    {
        isCancel = false;

        isDone = false;
        error = null;
        callStack = null;
        contentSize = 0;
        downloadedSize = 0;
    }
}

public class SaveDownloader
{
    const int zip_buffer_size = 4096;
    const int http_buffer_size = 32768;
    string downloadPath;
    string savePath;
    bool compressed;
    HttpDownloader downloader;
    ZSectionDecomp decompressStream;
    Stream fileStream;
    float startTime;
    float readTime;

    public SaveDownloader(string downloadPath, string savePath, bool compressed)
    {
        this.downloadPath = downloadPath;
        this.savePath = savePath;
        this.compressed = compressed;
        downloader = new HttpDownloader(http_buffer_size);
        // The request starts in the constructor, so the connect timeout counts from here.
        downloader.StartDownload(this.downloadPath);
        startTime = Time.time;
    }

    // return done
    bool CheckUpdate(DownloaderResult downloaderResult)
    {
        bool done = false;
        switch (downloader.state)
        {
            case HttpDownloadState.Connecting:
                // Example: connectTimeout 10 with startTime 3 gives up once Time.time passes 13.
                if (downloaderResult.connectTimeout > 0 && Time.time > (startTime + downloaderResult.connectTimeout))
                {
                    done = true;
                    downloaderResult.error = "connect timeout";
                }
                break;
            case HttpDownloadState.Connected:
                downloaderResult.contentSize = downloader.contentSize;
                // Connected comes back after every consumed chunk, so the file and the
                // decompressor are created only the first time.
                if (fileStream == null)
                {
                    try
                    {
                        fileStream = FileHelper.Create(savePath);
                    }
                    catch (Exception e)
                    {
                        downloaderResult.error = e.Message;
                        downloaderResult.callStack = e.StackTrace;
                        return true;
                    }
                }
                if(compressed == true)
                {
                    if (decompressStream == null)
                    {
                        try
                        {
                            // The decompressor writes into fileStream and closes it in its own
                            // Close.
                            decompressStream = new ZSectionDecomp(zip_buffer_size, fileStream);
                        }
                        catch (Exception e)
                        {
                            downloaderResult.error = e.Message;
                            downloaderResult.callStack = e.StackTrace;
                            return true;
                        }
                    }
                }
                // The read timeout is measured from the moment each read is issued, not from the
                // start of the download.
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
                // The chunk must be written now, because the next AsyncRead refills the same
                // buffer.
                if (downloader.GetReadData(out data, out size))
                {
                    try
                    {
                        if (compressed == true)
                        {
                            decompressStream.Write(data, 0, size);
                        }
                        else
                        {
                            fileStream.Write(data, 0, size);
                        }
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
                done = true;
                downloaderResult.error = null;
                break;
            case HttpDownloadState.Error:
                done = true;
                downloaderResult.error = downloader.error;
                break;
        }
        return done;
    }

    void Close()
    {
        if (downloader != null)
        {
            downloader.Close();
            downloader = null;
        }
        // With compression, the decompressor's Close also closes the file stream, so fileStream is
        // only dropped here; otherwise the file is flushed and closed directly.
        if (decompressStream != null)
        {
            decompressStream.Close();
            decompressStream = null;
            fileStream = null;
        }
        else if (fileStream != null)
        {
            fileStream.Flush();
            fileStream.Close();
            fileStream = null;
        }
    }

    public static IEnumerator StartDownload(DownloaderResult downloaderResult, string downloadPath, string savePath, bool compressed, int retryTimes)
    {
        Debug.LogError("Start SaveDownloader : " + downloadPath + " " + savePath);
        downloaderResult.isDone = false;

        // Makes at most retryTimes + 1 attempts, e.g. 2 gives three. Each attempt builds a fresh
        // SaveDownloader because an HttpDownloader starts only once.
        for (int retry = 0; retry <= retryTimes; retry++)
        {
            downloaderResult.error = null;
            SaveDownloader saver = new SaveDownloader(downloadPath, savePath, compressed);
            yield return null;

            // CheckUpdate runs before the cancel check, so the frame in which cancel is seen still
            // advances the download once.
            while (!saver.CheckUpdate(downloaderResult) && !downloaderResult.isCancel)
            {
                yield return null;
            }

            yield return null;

            try
            {
                // An error from closing replaces any earlier result, so a download that finished
                // cleanly can still be retried.
                saver.Close();
            }
            catch (Exception e)
            {
                downloaderResult.error = e.Message;
                downloaderResult.callStack = e.StackTrace;
            }

            // Stops on success or cancel; isDone is then set whatever error remains.
            if (downloaderResult.isCancel || downloaderResult.error == null)
                break;

            yield return null; // sleep a while;
        }

        downloaderResult.isDone = true;
    }
}
