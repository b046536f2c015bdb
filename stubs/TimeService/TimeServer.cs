// Stand-in for the internet time service that TimeZone_Script asks for today's date: a small
// HTTP server on the loopback address that answers every GET with {"datetime":"<now>"}.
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
        HttpListener listener;

        // Starts listening on a free port and gives the base URL, e.g. http://127.0.0.1:5123/
        public string Start()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return url;
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("{\"datetime\":\"" + DateTime.Now.ToString("s", CultureInfo.InvariantCulture) + "\"}");
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    return; // stopped
                }
            }
        }
    }
}
