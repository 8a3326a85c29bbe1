using System;
using System.Net;
using System.Net.Sockets;
using BaiDuSouCang;
using Xunit;

// SouCangHelper keeps the service's own address; the stand-in in stubs/ answers it through the proxy setting.
public class SouCangHelperTests : IDisposable
{
    readonly SouCangService service;

    public SouCangHelperTests()
    {
        // Port 0 lets the system pick a free port; the probe is stopped at once so the service can
        // bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        service = new SouCangService(port);
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    public void Dispose()
    {
        service.Stop();
    }

    [Fact]
    public void AddUrlPostsTheBookmarkWithItsFiveFields()
    {
        var info = new CangUrlInfo { Title = "中文 title", Url = "http://a.test/?x=1&y=2", Description = "a & b", Category = "tools", Open = "1" };

        Assert.True(new SouCangHelper("BDUSS=abc123").AddUrl(info));

        // Bookmarks is static and keeps growing across tests, so the entry this post added is the
        // last one.
        var got = SouCangService.Bookmarks[SouCangService.Bookmarks.Count - 1];
        Assert.Equal(new[] { info.Title, info.Url, info.Description, info.Category, info.Open },
            new[] { got["title"], got["url"], got["desc"], got["class"], got["open"] });
    }

    [Fact]
    public void AddUrlIsFalseWithoutCookiesOrWithoutFiveValuesAndSendsNothing()
    {
        // If the count is unchanged after both calls, neither call sent any request.
        var requests = SouCangService.Requests;

        Assert.False(new SouCangHelper().AddUrl(new CangUrlInfo { Title = "t", Url = "http://a.test/" }));
        Assert.False(new SouCangHelper().AddUrl("BDUSS=abc123", new[] { "t", "http://a.test/", "", "" }));
        Assert.Equal(requests, SouCangService.Requests);
    }

    [Fact]
    public void AddUrlIsFalseWhenTheServiceRefuses()
    {
        Assert.False(new SouCangHelper().AddUrl("BDUSS=abc123", new[] { "", "http://a.test/", "", "", "0" }));
    }
}
