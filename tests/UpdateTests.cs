/*
 * Tests Update.UpdateCheck against version lists written to temporary files, and tests
 * SerializationHelper saving an object, loading it back, and handling a missing file or a DOCTYPE.
 * Entry builds one update element and ListFile wraps those elements under an UpdateManager root.
 */
using System.IO;
using SoftwareUpdate;
using Xunit;

public class UpdateTests
{
    /// <summary>
    /// The version fills both the full name and Ver, so the expected summary text can be traced
    /// from the arguments.
    /// </summary>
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

    [Fact]
    public void UpdateCheckTakesOnlyShownHigherVersionsOfTheSameShape()
    {
        // Of these seven entries, 1.4.0 is hidden, 1.1.9 and 1.2.0 are not higher, and 1.3 and
        // 1.x.0 do not have the same shape, so only 1.3.0 and 2.0.0 remain, in list order.
        var update = new Update("1.2.0", ListFile(
            Entry("1.3.0", true), Entry("1.4.0", false), Entry("1.1.9", true),
            Entry("1.2.0", true), Entry("1.3", true), Entry("1.x.0", true), Entry("2.0.0", true)));

        Assert.True(update.UpdateCheck());
        // Each block holds the full name, the date, the version and the tip, and ends with a blank
        // line.
        Assert.Equal("Demo 1.3.0 2026-12-01更新到1.3.0：\nfixes\n\nDemo 2.0.0 2026-12-01更新到2.0.0：\nfixes\n\n", update.UpdateAllContent);
    }

    [Fact]
    public void UpdateCheckIsFalseForAnEmptyUrlOrAMissingFile()
    {
        Assert.True(new Update("1.0.0", ListFile(Entry("2.0.0", true))).UpdateCheck());

        // An empty source and a missing file both give false instead of an exception.
        Assert.False(new Update("1.0.0", "").UpdateCheck());
        Assert.False(new Update("1.0.0", Path.Combine(Path.GetTempPath(), "no-such-version-list.xml")).UpdateCheck());
    }

    [Fact]
    public void SerializationHelperSavesAndLoadsAnObjectBack()
    {
        var path = Path.GetTempFileName();
        var saved = new SoftwareVerInfo { SoftwareFullName = "Demo", SoftwareVer = "1.3.0", ShowThisUpdate = true };

        Assert.True(SerializationHelper.SerializeXML(saved, path));
        Assert.Equal(saved, SerializationHelper.DeSerializeXML<SoftwareVerInfo>(path));
    }

    [Fact]
    public void SerializationHelperLoadsAMissingFileAsNullAndRefusesADoctype()
    {
        // A missing file loads as null rather than throwing.
        Assert.Null(SerializationHelper.DeSerializeXML<SoftwareVerInfo>(Path.Combine(Path.GetTempPath(), "no-such-object.xml")));

        var path = Path.GetTempFileName();
        File.WriteAllText(path, "<!DOCTYPE SoftwareVerInfo [<!ENTITY v \"1.3.0\">]><SoftwareVerInfo><Ver>&v;</Ver></SoftwareVerInfo>");
        // The entity in the DOCTYPE must not be expanded; loading fails with the reader's
        // XmlException inside an InvalidOperationException.
        var error = Assert.Throws<System.InvalidOperationException>(() => SerializationHelper.DeSerializeXML<SoftwareVerInfo>(path));
        Assert.IsType<System.Xml.XmlException>(error.InnerException);
    }
}
