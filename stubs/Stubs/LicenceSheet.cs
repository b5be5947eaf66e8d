// Stand-in for the licence web sheet (a script behind a fixed address that cannot be reached here):
// an HttpListener on a free 127.0.0.1 port that answers every request with a sheet listing no key,
// so it always refuses. It keeps the last key it was asked to write.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
    public class LicenceSheet
    {
        public string Url { get; }
        public string LastKey { get; private set; }

        public LicenceSheet()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    if (context.Request.QueryString["write"] == "true")
                        LastKey = context.Request.QueryString["key"];
                    var sheet = Encoding.UTF8.GetBytes("key\n");
                    context.Response.OutputStream.Write(sheet);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
