// Stand-in for the online bookmark service's /do/Add page, which can't be reached here. SouCangHelper keeps
// its own address and reaches this server through the HTTP proxy setting (http_proxy=http://127.0.0.1:PORT
// under Mono, WebRequest.DefaultWebProxy in a test). A post with a login cookie, a title and a url is kept,
// printed and answered with the success words; any other request gets a page without them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;

public class SouCangService
{
    public static readonly List<NameValueCollection> Bookmarks = new List<NameValueCollection>();
    public static int Requests;
    private readonly HttpListener listener = new HttpListener();

    public SouCangService(int port)
    {
        // Mono's listener answers 400 to a proxied (absolute-URI) request unless the prefix host is "*".
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            Answer(context.Request, context.Response);
        }
    }

    private static void Answer(HttpListenerRequest request, HttpListenerResponse response)
    {
        Interlocked.Increment(ref Requests);
        var encoding = request.ContentEncoding;
        string body;
        using (var reader = new StreamReader(request.InputStream, encoding))
            body = reader.ReadToEnd();
        var form = HttpUtility.ParseQueryString(body, encoding);
        var cookie = request.Headers["Cookie"];
        var page = "<html><body>未能添加书签</body></html>";
        if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/do/Add" && !string.IsNullOrEmpty(cookie)
            && !string.IsNullOrEmpty(form["title"]) && !string.IsNullOrEmpty(form["url"]))
        {
            lock (Bookmarks)
                Bookmarks.Add(form);
            Console.WriteLine("bookmark added for cookie {0}: title={1} url={2} desc={3} class={4} open={5}",
                cookie, form["title"], form["url"], form["desc"], form["class"], form["open"]);
            page = "<html><body>添加书签成功！</body></html>";
        }
        var bytes = encoding.GetBytes(page);
        response.ContentType = "text/html; charset=" + encoding.WebName;
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.Close();
    }

    public static void Main(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new SouCangService(port);
        Console.WriteLine("bookmark service stand-in listening on port {0}; reach it with http_proxy=http://127.0.0.1:{0}", port);
        Thread.Sleep(Timeout.Infinite);
    }
}
