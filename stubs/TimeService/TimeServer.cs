// Stand-in for the internet time service that TimeZone_Script asks for today's date: a small
// HTTP server on the loopback address that answers every GET with {"datetime":"<date>"}.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TimeService
{
    public class TimeServer
    {
        // The date to answer; null answers DateTime.Now.
        public DateTime? Date_Override;

        int port;
        TcpListener listener;

        // Port 0 picks a free one.
        public TimeServer(int port = 0)
        {
            this.port = port;
        }

        // Starts listening and gives the base URL, e.g. http://127.0.0.1:5123/
        public string Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start(listener);
            return "http://127.0.0.1:" + port + "/";
        }

        public void Stop()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
        }

        void Serve(object state)
        {
            TcpListener server = (TcpListener)state;
            while (true)
            {
                TcpClient client;
                try
                {
                    client = server.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    using (client)
                    {
                        Answer(client.GetStream());
                    }
                }
                catch (Exception)
                {
                    // the caller went away
                }
            }
        }

        void Answer(NetworkStream stream)
        {
            // Reads the request up to its blank line; the path does not matter.
            byte[] buffer = new byte[4096];
            StringBuilder request = new StringBuilder();
            while (request.ToString().IndexOf("\r\n\r\n") < 0)
            {
                int read = stream.Read(buffer, 0, buffer.Length);
                if (read <= 0) return;
                request.Append(Encoding.ASCII.GetString(buffer, 0, read));
            }

            DateTime date = Date_Override ?? DateTime.Now;
            string body = "{\"datetime\":\"" + date.ToString("s", CultureInfo.InvariantCulture) + "\"}";
            byte[] content = Encoding.UTF8.GetBytes(body);
            string head = "HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + content.Length
                + "\r\nConnection: close\r\n\r\n";
            byte[] header = Encoding.ASCII.GetBytes(head);
            stream.Write(header, 0, header.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }
    }
}
