// The device's network as the player gives it: the proxy setting points the game's web requests at
// this machine, where a small page server stands in for the page that the connection probe reads.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class Web
{
    public static volatile bool Up = true;

    public static void Start()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // Both spellings: a machine may already set the lower-case one, which is read first.
        string proxy = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        Environment.SetEnvironmentVariable("http_proxy", proxy);
        Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
        Environment.SetEnvironmentVariable("no_proxy", null);
        Environment.SetEnvironmentVariable("NO_PROXY", null);
        Thread thread = new Thread(() => {
            while (true)
            {
                Serve(listener.AcceptTcpClient());
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    // With the network down the connection closes unanswered, so the request fails.
    static void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream);
            string request = reader.ReadLine();
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            if (!Up)
            {
                return;
            }
            string body = "<!DOCTYPE html><html itemscope itemtype=\"http://schema.org/WebPage\"><body>" + request + "</body></html>";
            byte[] bytes = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: "
                + body.Length + "\r\nConnection: close\r\n\r\n" + body);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
