/*
 * Tests the static bookmark list: saving and loading it through its XML file, refusing duplicate
 * URLs, deleting by URL, and picking entries by mode. UseList resets the list, the mode and the
 * rotation counter at the start of each test, because that static state would otherwise carry over
 * from earlier tests.
 */
using System.Collections.Generic;
using System.IO;
using BaiDuSouCang;
using Xunit;

// SouCangUrlHelper is static: all of its tests stay in this one class, so that they never run in parallel.
public class SouCangUrlHelperTests
{
    static CangUrlInfo Url(string url)
    {
        return new CangUrlInfo { Title = "title of " + url, Url = url };
    }

    static void UseList(GetUrlMode mode, params string[] urls)
    {
        // The list is replaced instead of cleared, and entries go through Add so that the
        // duplicate rule still applies.
        SouCangUrlHelper.ListUrl = new List<CangUrlInfo>();
        foreach (var url in urls)
            SouCangUrlHelper.Add(Url(url));
        SouCangUrlHelper.GetUrlMode = mode;
        // With the counter at zero, Rotation starts from the first entry.
        SouCangUrlHelper.GetUrlCurrentCount = 0;
    }

    [Fact]
    public void SaveThenLoadGivesBackTheListAndItsMode()
    {
        // Each run gets its own new temporary file for the list.
        SouCangUrlHelper.soucangFile = Path.GetTempFileName();
        UseList(GetUrlMode.All, "http://a.test/", "http://b.test/");
        SouCangUrlHelper.Save();
        // The mode is changed after saving, so the last assertion only passes if Load read the
        // mode back from the file.
        SouCangUrlHelper.GetUrlMode = GetUrlMode.Random;

        SouCangUrlHelper.Load();
        // Loading twice must still give two entries, which shows that Load replaces the list
        // rather than appending to it.
        SouCangUrlHelper.Load();

        Assert.Equal(new[] { "http://a.test/", "http://b.test/" }, SouCangUrlHelper.ListUrl.ConvertAll(u => u.Url));
        Assert.Equal("title of http://b.test/", SouCangUrlHelper.ListUrl[1].Title);
        Assert.Equal(GetUrlMode.All, SouCangUrlHelper.GetUrlMode);
    }

    [Fact]
    public void AddRefusesASecondEntryWithTheSameUrlAndDelRemovesByUrl()
    {
        UseList(GetUrlMode.All, "http://a.test/");

        // Duplicates are matched by Url alone; a different title does not count as a new entry.
        Assert.False(SouCangUrlHelper.Add(new CangUrlInfo { Title = "other", Url = "http://a.test/" }));
        Assert.True(SouCangUrlHelper.Del(new CangUrlInfo { Url = "http://a.test/" }));
        Assert.False(SouCangUrlHelper.Del(new CangUrlInfo { Url = "http://a.test/" }));
        Assert.Empty(SouCangUrlHelper.ListUrl);
    }

    [Fact]
    public void GetUrlRotationGivesEachEntryInTurnAndWrapsRound()
    {
        UseList(GetUrlMode.Rotation, "http://a.test/", "http://b.test/", "http://c.test/");

        var got = new List<string>();
        for (int i = 0; i < 4; i++)
            got.Add(Assert.Single(SouCangUrlHelper.GetUrl()).Url);

        Assert.Equal(new[] { "http://a.test/", "http://b.test/", "http://c.test/", "http://a.test/" }, got);
    }

    [Fact]
    public void GetUrlAllGivesAllRandomGivesOneOfTheListAndAnEmptyListGivesNone()
    {
        UseList(GetUrlMode.All, "http://a.test/", "http://b.test/");
        Assert.Equal(2, SouCangUrlHelper.GetUrl().Count);

        SouCangUrlHelper.GetUrlMode = GetUrlMode.Random;
        Assert.Contains(Assert.Single(SouCangUrlHelper.GetUrl()), SouCangUrlHelper.ListUrl);

        // An empty list in Rotation mode gives an empty result instead of failing.
        UseList(GetUrlMode.Rotation);
        Assert.Empty(SouCangUrlHelper.GetUrl());
    }
}
