using System;
using BaiDuSouCang;

// Keeps a bookmark list in an XML file, adds the given URLs to it, then posts the next one by rotation.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: mono BaiDuSouCang.Example.exe LIST_FILE COOKIES [URL ...]");
            return 2;
        }
        SouCangUrlHelper.soucangFile = args[0];
        SouCangUrlHelper.Load();
        for (int i = 2; i < args.Length; i++)
            Console.WriteLine("Add " + args[i] + ": " + SouCangUrlHelper.Add(new CangUrlInfo { Title = args[i], Url = args[i] }));
        SouCangUrlHelper.Save();
        Console.WriteLine("List holds " + SouCangUrlHelper.ListUrl.Count + " bookmarks");

        SouCangUrlHelper.GetUrlMode = GetUrlMode.Rotation;
        foreach (var info in SouCangUrlHelper.GetUrl())
            Console.WriteLine("Post " + info.Url + ": " + new SouCangHelper(args[1]).AddUrl(info));
        return 0;
    }
}
