using System.IO;
using SoftwareUpdate;
using Xunit;

public class UpdateTests
{
    static string Entry(string ver, bool show, string url = "")
    {
        return "<UpdateInfo><FullName>Demo " + ver + "</FullName><Ver>" + ver + "</Ver><DownLoadFileUrl>" + url
            + "</DownLoadFileUrl><UpdateTime>2026-12-01</UpdateTime><UpdateTip>fixes</UpdateTip><ShowThisUpdate>"
            + (show ? "true" : "false") + "</ShowThisUpdate></UpdateInfo>";
    }

    static string ListFile(params string[] entries)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><UpdateManager>" + string.Concat(entries) + "</UpdateManager>");
        return path;
    }

    [Fact]
    public void UpdateCheckFindsTheNewerShownVersion()
    {
        var update = new Update("1.2.0", ListFile(Entry("1.3.0", true, "http://example.test/demo-1.3.0.zip")));

        Assert.True(update.UpdateCheck());
        Assert.Equal("http://example.test/demo-1.3.0.zip", update.UpdateLastDownLoadUrl);
    }
}
