// Stand-in for the test server that ClientTest connects to: prints what it receives, greets each client with one line.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

int port = args.Length > 0 ? int.Parse(args[0]) : 8899;
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("Listening on 127.0.0.1:" + port);
while (true)
{
    Socket client = listener.AcceptSocket();
    new Thread(() =>
    {
        try
        {
            client.Send(Encoding.UTF8.GetBytes("Hello from the server\n"));
            byte[] buffer = new byte[6144];
            for (int n; (n = client.Receive(buffer)) > 0;)
                Console.WriteLine("Received: " + Encoding.UTF8.GetString(buffer, 0, n));
        }
        catch (SocketException) { }
        client.Close();
    }).Start();
}
