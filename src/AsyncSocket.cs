/*
 * Wraps one TCP client socket whose connect, send, receive and disconnect run on .NET's Begin/End
 * callbacks, while results reach the game only through Update. Callbacks write currentStatus.
 * Update copies it into lastStatus, whose setter raises OnConnected, OnDisconnected or OnError
 * and, on Connected, starts the receive loop, so events fire on the thread that calls Update.
 * Received bytes gather in receivePacket under receiveBufferLock and go to OnReceived in one piece
 * per Update. Outgoing bytes queue in sendPacket under sendBufferLock and drain through a chain of
 * BeginSend callbacks. Connect is accepted only while currentStatus is None, and Disconnect or
 * Init returns the state there.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public delegate void AsyncSocketNotify(object sender);
public delegate void AsyncSocketReadHandler(object sender, byte[] data, int size);
public delegate void AsyncSocketErrorHandler(object sender, SocketError errorCode);
public delegate void AsyncSocketCommandHandler(object sender);

public class AsyncSocket
{
    /// <summary>
    /// 512 KiB (524288 bytes) sets both the kernel receive buffer and the length of receiveBuffer,
    /// which is the most one BeginReceive can fill. Sends get a 128 KiB (131072 bytes) kernel
    /// buffer.
    /// </summary>
    private const int ReceiveBufferSize = 1024 * 512;
    private const int SendBufferSize = 1024 * 128;

    /// <summary>
    /// One array reused by every read. Its bytes are copied into receivePacket before the next read
    /// is started, so only one pending receive ever writes it.
    /// </summary>
    private byte[] receiveBuffer = new byte[ReceiveBufferSize];

    /// <summary>
    /// Holds the bytes received since the last Update: the receive callback thread appends, and
    /// Update drains and clears, both under receiveBufferLock.
    /// </summary>
    private Packet receivePacket = new Packet();
    private object receiveBufferLock = new object();
    /// <summary>
    /// Holds the bytes waiting to be written: Send(data, index, count) appends, SendCallback
    /// consumes, and ConnectCallback clears, all under sendBufferLock.
    /// </summary>
    private Packet sendPacket = new Packet();
    private object sendBufferLock = new object();

    private Socket socket;

    public event AsyncSocketNotify OnConnected;
    public event AsyncSocketNotify OnDisconnected;
    public event AsyncSocketReadHandler OnReceived;
    public event AsyncSocketErrorHandler OnError;
    /// <summary>
    /// A plain field, not an event, so assigning it replaces any earlier handler. Update invokes it
    /// last on every call, even when nothing was received.
    /// </summary>
    public AsyncSocketCommandHandler CommandHandler;

    private ENetStatus mLastStatus;
    /// <summary>
    /// lastStatus is the state the game has been told of. It changes only through Update's copy of
    /// currentStatus, through Init, and through the direct writes in Connect and Disconnect. A
    /// repeated value returns early, so each event fires once per change.
    /// </summary>
    public ENetStatus lastStatus
    {
        get
        {
            lock (lastStatusLock)
            {
                return mLastStatus;
            }
        }

        private set
        {
            lock (lastStatusLock)
            {
                if (mLastStatus == value) return;

                Debug.LogWarning("Last Status " + mLastStatus + " -> " + value);
                mLastStatus = value;

                // Handlers run while lastStatusLock is held. The lock is reentrant, so a handler
                // may read lastStatus on the same thread, but another thread reading it waits
                // until the handler returns.
                switch (value)
                {
                    case ENetStatus.Connected:
                        // Reading starts here and not in ConnectCallback, so nothing is received
                        // before the Update that reports the connection. Receive is started before
                        // OnConnected is raised.
                        Receive();
                        if (OnConnected != null) OnConnected(this);
                        break;
                    case ENetStatus.Disconnected:
                        if (OnDisconnected != null) OnDisconnected(this);
                        break;
                    case ENetStatus.Error:
                        // errorCode is read here, on the Update thread, as left by whichever path
                        // set Error last.
                        if (OnError != null) OnError(this, errorCode);
                        break;
                }
            }
        }
    }

    private ENetStatus mCurrentStatus;
    /// <summary>
    /// Written from the socket callback threads as well as the caller's thread. The game sees
    /// changes only after Update copies this value into lastStatus.
    /// </summary>
    public ENetStatus currentStatus
    {
        get
        {
            lock (currentStatusLock)
            {
                return mCurrentStatus;
            }
        }
        private set
        {
            lock (currentStatusLock)
            {
                if (mCurrentStatus == value) return;
                // An Error that arrives while the state is None is dropped, so the state stays
                // None and Connect still accepts a new attempt.
                if (mCurrentStatus == ENetStatus.None && value == ENetStatus.Error) return;

                if (value == ENetStatus.Error)
                {
                    Debug.LogWarning("Current Status " + mCurrentStatus + " -> " + value + " Error Code = " + errorCode.ToString());
                }
                else
                {
                    Debug.LogWarning("Current Status " + mCurrentStatus + " -> " + value);
                }
                mCurrentStatus = value;
            }
        }
    }

    private object lastStatusLock = new object();
    private object currentStatusLock = new object();
    /// <summary>
    /// Holds the code that OnError reports. Non-socket failures and every successful step store
    /// (SocketError)(-1) here, so an older code is not reported for a later error.
    /// </summary>
    private SocketError errorCode = (SocketError)(-1);

    public AsyncSocket()
    {
        Debug.LogWarning("AsyncSocket");
        // socket is still null here, so Disconnect starts no shutdown. Apart from its
        // Disconnecting guard, it goes straight to Init, which builds the first socket.
        Disconnect();
    }

    public void Init()
    {
        Debug.LogWarning("Init");

        errorCode = (SocketError)(-1);
        // Setting None raises no event, because lastStatus's switch has no None case.
        currentStatus = ENetStatus.None;
        lastStatus = ENetStatus.None;
        if (socket != null)
        {
            try
            {
                // Shutdown and Close are tried separately, so a throwing Shutdown still lets Close
                // run. Failures of either are only logged.
                if (socket.Connected)
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Shutdown Exception : " + ex.Message);
            }
            try
            {
                socket.Close();
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Close Exception : " + ex.Message);
            }
            socket = null;
        }

        try
        {
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.ReceiveBufferSize = ReceiveBufferSize;
            // ReceiveTimeout and SendTimeout govern synchronous Receive and Send calls only, so
            // the Begin/End operations used in this class are not limited by them.
            socket.ReceiveTimeout = 1000;
            socket.SendBufferSize = SendBufferSize;
            socket.SendTimeout = 1000;
        }
        catch (Exception ex)
        {
            Debug.LogWarning("Init Exception : " + ex.Message);
        }
    }

    public void Disconnect()
    {
        // A second Disconnect during a pending one returns at once, so BeginDisconnect is not
        // started twice and Init is not run early.
        if (currentStatus == ENetStatus.Disconnecting) return;

        try
        {
            // Only a connected socket takes the asynchronous path. A null or unconnected socket
            // falls through to Init, which sets the state to None at once, with no Disconnected
            // event.
            if (socket != null && socket.Connected)
            {
                errorCode = (SocketError)(-1);
                currentStatus = ENetStatus.Disconnecting;
                lastStatus = ENetStatus.Disconnecting;
                socket.Shutdown(SocketShutdown.Both);
                // The socket travels as the async state, and DisconnectCallback takes it back from
                // there before calling EndDisconnect.
                socket.BeginDisconnect(true, DisconnectCallback, socket);
                return;
            }
        }
        catch (SocketException ex)
        {
            // A SocketException that carries Success is ignored. Any other code is kept for
            // OnError.
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("Disconnect SocketException");
                currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("Disconnect Exception : " + ex.Message);
            currentStatus = ENetStatus.Error;
        }

        // Also reached after a failure above. Init then discards the socket and sets both statuses
        // to None on this same thread.
        Init();
    }

    private void DisconnectCallback(IAsyncResult ar)
    {
        try
        {
            socket = (Socket)ar.AsyncState;
            socket.EndDisconnect(ar);
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("DisconnectCallback SocketException");
                currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("DisconnectCallback Exception : " + ex.Message);
            currentStatus = ENetStatus.Error;
        }

        // The state ends as Disconnected even when EndDisconnect threw, replacing any Error set
        // above. Init then rebuilds the socket.
        errorCode = (SocketError)(-1);
        currentStatus = ENetStatus.Disconnected;

        Init();
    }

    public void Connect(string ip, int port)
    {
        Debug.LogWarning("Connect");

        try
        {
            // The call is ignored unless the state is None, so it does nothing while Connecting,
            // Connected or in Error. Disconnect is what brings the state back to None.
            if (currentStatus != ENetStatus.None) return;

            errorCode = (SocketError)(-1);
            currentStatus = ENetStatus.Connecting;
            lastStatus = ENetStatus.Connecting;

            // ip may be a host name or an address literal. Only the first resolved address is
            // used, and the new socket takes that address's family, so an IPv6 first result gives
            // an IPv6 socket.
            IPAddress[] addressList = Dns.GetHostAddresses(ip);
            IPEndPoint remoteEP = new IPEndPoint(addressList[0], port);

            socket = new Socket(remoteEP.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // Passing the socket as state lets the callbacks compare it with the current field and
            // ignore results from a socket that has since been replaced.
            socket.BeginConnect(addressList[0], port, ConnectCallback, socket);
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("Connect SocketException");
                currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("Connect Exception : " + ex.Message);
            currentStatus = ENetStatus.Error;
        }
    }

    private void ConnectCallback(IAsyncResult ar)
    {
        try
        {
            // The callback of a socket that a newer connection has replaced leaves that connection alone.
            if (ar.AsyncState != socket) return;
            socket.EndConnect(ar);

            lock (sendBufferLock)
            {
                // Bytes queued while not connected are discarded, so every connection starts with
                // an empty send queue.
                sendPacket.Clear();
            }

            errorCode = (SocketError)(-1);
            // Only currentStatus changes here. OnConnected and the receive loop wait for the next
            // Update.
            currentStatus = ENetStatus.Connected;
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("ConnectCallback SocketException");
                if (ar.AsyncState == socket) currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("ConnectCallback Exception : " + ex.Message);
            if (ar.AsyncState == socket) currentStatus = ENetStatus.Error;
        }
    }

    public void Send(byte[] data, int index, int count)
    {
        lock (sendBufferLock)
        {
            sendPacket.Add(data, index, count);
            // Only the call that finds the queue empty starts a send. With nothing queued, adding
            // 20 bytes makes Length 20, which equals count, and a send starts. With those 20 still
            // in flight, adding 10 makes Length 30, and SendCallback picks the 10 up.
            if (sendPacket.Length == count)
            {
                Send();
            }
        }
    }

    /// <summary>
    /// Both callers already hold sendBufferLock. C#'s lock is reentrant, so taking it again on the
    /// same thread does not block. The whole queued range, from ReadIndex for Length bytes, goes
    /// into one BeginSend.
    /// </summary>
    private void Send()
    {
        try
        {
            lock (sendBufferLock)
            {
                if (sendPacket.Length > 0)
                {
                    socket.BeginSend(sendPacket.GetData(), sendPacket.ReadIndex, sendPacket.Length, SocketFlags.None, SendCallback, socket);
                }
            }
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("Send SocketException");
                currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("Send Exception : " + ex.Message);
            currentStatus = ENetStatus.Error;
        }
    }

    private void SendCallback(IAsyncResult ar)
    {
        try
        {
            // The callback of a socket that a newer connection has replaced leaves that connection alone.
            if (ar.AsyncState != socket) return;
            int sent = socket.EndSend(ar);
            if (sent > 0)
            {
                lock (sendBufferLock)
                {
                    // MoveDataToHead is given the count actually written, which may be less than
                    // was offered. While Length stays above zero, another BeginSend follows, so
                    // one chain of callbacks drains the queue, including bytes added meanwhile.
                    sendPacket.MoveDataToHead(sent);
                    if (sendPacket.Length > 0)
                    {
                        Send();
                    }
                }
            }
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("SendCallback SocketException");
                if (ar.AsyncState == socket) currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("SendCallback Exception : " + ex.Message);
            if (ar.AsyncState == socket) currentStatus = ENetStatus.Error;
        }
    }

    private void Receive()
    {
        try
        {
            // The whole buffer is offered to the read. One callback may deliver part of a message
            // or several messages at once.
            socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, ReceiveCallback, socket);
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("Receive SocketException");
                currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("Receive Exception : " + ex.Message);
            currentStatus = ENetStatus.Error;
        }
    }

    private void ReceiveCallback(IAsyncResult ar)
    {
        try
        {
            // The callback of a socket that a newer connection has replaced leaves that connection alone.
            if (ar.AsyncState != socket) return;
            int received = socket.EndReceive(ar);
            // No bytes: the server closed the connection, which ends the connection as a reset does.
            if (received == 0)
                throw new SocketException((int)SocketError.ConnectionReset);
            if (received > 0)
            {
                lock (receiveBufferLock)
                {
                    receivePacket.Add(receiveBuffer, 0, received);
                }
            }
            // The next read starts only after the bytes were copied out, because it reuses
            // receiveBuffer.
            socket.BeginReceive(receiveBuffer, 0, receiveBuffer.Length, SocketFlags.None, ReceiveCallback, socket);
        }
        catch (SocketException ex)
        {
            if (ex.SocketErrorCode != SocketError.Success)
            {
                errorCode = ex.SocketErrorCode;
                Debug.LogWarning("ReceiveCallback SocketException");
                if (ar.AsyncState == socket) currentStatus = ENetStatus.Error;
            }
        }
        catch (Exception ex)
        {
            errorCode = (SocketError)(-1);
            Debug.LogWarning("ReceiveCallback Exception : " + ex.Message);
            if (ar.AsyncState == socket) currentStatus = ENetStatus.Error;
        }
    }

    public void Update()
    {
        // Copying the state raises at most one event per Update. If several transitions happen
        // between two calls, only the latest one is reported.
        lastStatus = currentStatus;

        lock (receiveBufferLock)
        {
            if (receivePacket.Length > 0)
            {
                // Handlers get everything received since the last Update in one call: GetData's
                // array with Length bytes. The packet is then cleared, so bytes a handler leaves
                // unconsumed are gone. Handlers run under receiveBufferLock, so the receive
                // callback waits on them.
                if (OnReceived != null) OnReceived(this, receivePacket.GetData(), receivePacket.Length);
                receivePacket.Clear();
            }
        }

        if (CommandHandler != null) CommandHandler(this);
    }
}
