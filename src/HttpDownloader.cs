/*
 * Runs one HTTP GET as a polled state machine. StartDownload sends the request asynchronously, and
 * the response and read callbacks move state forward on another thread. The caller polls state,
 * calls AsyncRead on Connected and calls GetReadData on HasRead to take each chunk. Every chunk
 * lands in one reused buffer, so each must be consumed before the next AsyncRead.
 */
using System;
using System.IO;
using System.Net;

public enum HttpDownloadState
{
    None,

    Connecting,
    Connected,
    Reading,
    HasRead,

    Done,
    Error,
}

public class HttpDownloader
{
    /// <summary>
    /// The callbacks write this on another thread and the polling caller reads it; it is the only
    /// signal between the two.
    /// </summary>
    public HttpDownloadState state;
    public string error;
    public int downloadedSize;
    /// <summary>
    /// Comes from the response's Content-Length; when the length is unknown it is -1, and
    /// ReadCallBack then skips the size check.
    /// </summary>
    public int contentSize;

    /// <summary>
    /// Byte count of the last completed read; m_bufferRead holds valid data only up to this many
    /// bytes.
    /// </summary>
    int readSize;
    int m_bufferSize;
    byte[] m_bufferRead;
    HttpWebRequest httpRequest;
    HttpWebResponse httpResponse;
    Stream responseStream;

    public HttpDownloader(int bufferSize)
    {
        state = HttpDownloadState.None;
        m_bufferSize = bufferSize;
        m_bufferRead = new byte[m_bufferSize];
    }

    public void StartDownload(string url)
    {
        downloadedSize = 0;

        // Only a fresh instance starts a download; later calls do nothing, so each download needs
        // a new HttpDownloader.
        if (state != HttpDownloadState.None)
            return;

        try
        {
            state = HttpDownloadState.Connecting;
            httpRequest = WebRequest.Create(new Uri(url)) as HttpWebRequest;
            httpRequest.BeginGetResponse(new AsyncCallback(ResponseCallback), httpRequest);
        }
        catch (Exception e)
        {
            error = e.Message;
            state = HttpDownloadState.Error;
        }
    }

    void ResponseCallback(IAsyncResult result)
    {
        try
        {
            // Abort sets Error before aborting, so a response that arrives after an abort is
            // dropped here.
            if (state != HttpDownloadState.Connecting)
                return;

            httpResponse = httpRequest.EndGetResponse(result) as HttpWebResponse;
            if (httpResponse.StatusCode == HttpStatusCode.OK)
            {
                contentSize = (int)httpResponse.ContentLength;
                responseStream = httpResponse.GetResponseStream();
                state = HttpDownloadState.Connected;
            }
            else
            {
                error = "Http Response Error : " + httpResponse.StatusCode;
                state = HttpDownloadState.Error;
            }

            // A response with a non-200 status is closed at once; a 200 response stays open
            // because responseStream reads from it.
            if (state != HttpDownloadState.Connected)
            {
                if (httpResponse != null)
                {
                    httpResponse.Close();
                    httpResponse = null;
                }
            }
        }
        catch (Exception e)
        {
            error = e.Message;
            state = HttpDownloadState.Error;
        }
    }

    public void AsyncRead()
    {
        if (state != HttpDownloadState.Connected)
            return;

        state = HttpDownloadState.Reading;
        try
        {
            responseStream.BeginRead(m_bufferRead, 0, m_bufferSize, ReadCallBack, null);
        }
        catch (Exception e)
        {
            error = e.Message;
            state = HttpDownloadState.Error;
        }
    }

    void ReadCallBack(IAsyncResult result)
    {
        try
        {
            // EndRead runs before the state check so the pending read always completes.
            readSize = responseStream.EndRead(result);
            if (state != HttpDownloadState.Reading)
                return;

            if (readSize > 0)
            {
                downloadedSize += readSize;
                state = HttpDownloadState.HasRead;
            }
            else if (readSize == 0)
            {
                // A zero-byte read ends the body. The result is Done when the length was unknown
                // or every announced byte arrived, e.g. contentSize 1000 with downloadedSize 1000;
                // 1000 against 900 is an error.
                if (contentSize <= 0 || contentSize == downloadedSize)
                {
                    state = HttpDownloadState.Done;
                }
                else
                {
                    error = "downloaded size error";
                    state = HttpDownloadState.Error;
                }
            }
        }
        catch (Exception e)
        {
            error = e.Message;
            state = HttpDownloadState.Error;
        }
    }

    // HasRead -> Connected
    public bool GetReadData(out byte[] data, out int size)
    {
        // Hands out the internal buffer itself, not a copy, and returning to Connected lets the
        // next AsyncRead go out. Done also returns true, but with null data and size 0.
        data = null;
        size = 0;
        if (state == HttpDownloadState.HasRead)
        {
            data = m_bufferRead;
            size = readSize;
            state = HttpDownloadState.Connected;
            return true;
        }
        else if (state == HttpDownloadState.Done)
        {
            return true;
        }
        return false;
    }

    public void Abort()
    {
        // Only a pending connection is aborted; from Connected onward this does nothing, and Close
        // still disposes the response and stream.
        if (state != HttpDownloadState.Connecting)
            return;

        error = "http Aborted";
        state = HttpDownloadState.Error;
        try
        {
            httpRequest.Abort();
        }
        catch (Exception e)
        {
            error = e.Message;
            state = HttpDownloadState.Error;
        }
    }

    public void Close()
    {
        Abort();
        httpRequest = null;

        if (httpResponse != null)
        {
            try
            {
                httpResponse.Close();
            }
            catch { }
            httpResponse = null;
        }

        if (responseStream != null)
        {
            try
            {
                responseStream.Close();
            }
            catch { }
            responseStream = null;
        }
    }
}
