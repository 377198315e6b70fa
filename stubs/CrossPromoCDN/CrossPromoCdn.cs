// Stand-in for the cross-promo CDN: serves the files of a folder over loopback HTTP; "{cdn}" in a served .json reads as its own address.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class CrossPromoCdn : IDisposable
{
    private readonly TcpListener listener;
    private readonly string folder;
    public string Url { get; }

    // Started on its own: dotnet run --project stubs/CrossPromoCDN [-- port]; serves files/ until Enter or the input ends.
    public static void Main(string[] args)
    {
        using (var cdn = new CrossPromoCdn(Path.Combine(AppContext.BaseDirectory, "files"), args.Length > 0 ? int.Parse(args[0]) : 0))
        {
            Console.WriteLine("[cdn] serving " + cdn.Url + " (set CROSS_PROMO_SERVER_URL to it)");
            Console.ReadLine();
        }
    }

    public CrossPromoCdn(string folder, int port = 0)
    {
        this.folder = folder;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); } catch (Exception) { return; }
            using (client)
            using (var stream = client.GetStream())
            {
                var reader = new StreamReader(stream);
                string request = reader.ReadLine() ?? "";
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                string[] words = request.Split(' ');
                // Every request is answered as a GET: the method word and all headers are ignored,
                // so a HEAD request also gets the body, which HTTP servers leave out for HEAD.
                string file = words.Length > 1 ? Path.Combine(folder, Uri.UnescapeDataString(words[1]).TrimStart('/')) : "";
                bool found = File.Exists(file);
                byte[] body = found ? File.ReadAllBytes(file) : new byte[0];
                if (file.EndsWith(".json")) body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("{cdn}", Url));
                Console.WriteLine("[cdn] GET " + (words.Length > 1 ? words[1] : "?") + (found ? "" : " not found"));
                byte[] head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
                    "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(head);
                await stream.WriteAsync(body);
            }
        }
    }

    public void Dispose()
    {
        listener.Stop();
    }
}
