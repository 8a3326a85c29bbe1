using System;
using SoftwareUpdate;

// Checks a version list (a local XML file or an http URL) for an update of the installed version.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.WriteLine("usage: mono SoftwareUpdate.Example.exe INSTALLED_VERSION VERSION_LIST_PATH_OR_URL");
            return 2;
        }
        var update = new Update(args[0], args[1]);
        Console.WriteLine("Update out: " + update.UpdateCheck());
        Console.WriteLine("Last update: " + update.UpdateLastContent);
        Console.WriteLine("Download: " + update.UpdateLastDownLoadUrl);
        Console.WriteLine("All updates:\n" + update.UpdateAllContent);
        return 0;
    }
}
