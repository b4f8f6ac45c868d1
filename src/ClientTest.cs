/*
 * TCP test client. Start connects once; on success two background threads share the socket. One
 * loops on Receive and logs each chunk as UTF-8 text. The other spins until Update sets isSend on
 * a W key press, then sends one fixed message. OnDestroy shuts the socket down, which also ends
 * the receive loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// 客户端通信测试
/// </summary>
public class ClientTest : MonoBehaviour
{
    private string stringData;
    private Socket socket;
    private bool isSend;
    public string serverIp = "192.168.0.40";
    public int serverPort = 8899;

    private void Start()
    {
        Connect();
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            isSend = true;
        }
    }

    /// <summary>
    /// 接收数据
    /// </summary>
    public void ReciveMessage()
    {
        while (true)
        {
            try
            {
                // Each Receive reads at most 6144 bytes, so a longer message arrives over several
                // iterations and is logged as separate chunks.
                byte[] buffer = new byte[6144];
                int length = socket.Receive(buffer);
                // Receive returns 0 when the peer closes the connection, which ends this thread.
                if (length == 0)
                {
                    break;
                }
                stringData = Encoding.UTF8.GetString(buffer, 0, length);
                Debug.Log("客户端收到数据" + stringData);
            }
            catch
            {
                // Any exception, such as the one raised after OnDestroy closes the socket, also
                // ends the thread.
                break;
            }
        }
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    public void SendMessage()
    {
        try
        {
            while (true)
            {
                if (isSend)
                {
                    // The flag is cleared before sending, so one key press sends exactly one
                    // message.
                    isSend = false;
                    string message = "客户端发送一条数据给你";
                    byte[] data = Encoding.UTF8.GetBytes(message);
                    SocketError error;
                    // This overload reports socket failures through error instead of throwing, so
                    // the logged value is the only sign that a send failed.
                    socket.Send(data, 0, data.Length, SocketFlags.None, out error);
                    Debug.Log(error);
                    Debug.Log("发送");
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// 连接服务器
    /// </summary>
    public void Connect()
    {
        // IPAddress.Parse throws on a malformed serverIp before the try block, so that case is not
        // caught here.
        IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(serverIp), serverPort);
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            socket.Connect(endPoint);
        }
        catch (SocketException e)
        {
            Debug.Log("Fail to connect server");
            Debug.Log(e.ToString());
            // Returning here starts no threads; the unconnected socket is still shut down in
            // OnDestroy, and that exception is caught and logged there.
            return;
        }
        // Background threads, so these endless loops do not keep the program alive on quit.
        new Thread(new ThreadStart(ReciveMessage)) { IsBackground = true }.Start();
        new Thread(new ThreadStart(SendMessage)) { IsBackground = true }.Start();
        Debug.Log("连接结束");
    }

    public void OnDestroy()
    {
        Debug.Log("程勋关闭");
        try
        {
            // Shutdown before Close unblocks the pending Receive on the reader thread, which then
            // returns 0 or throws and leaves its loop.
            socket.Shutdown(SocketShutdown.Both);
            socket.Close();
        }
        catch (Exception e)
        {
            Debug.Log("关闭客户端 " + e.Message);
        }
    }
}
