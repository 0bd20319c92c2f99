// Stand-in for the browser plug-in: takes the page's init parameters as Key=Value arguments,
// queues any --answer OK|Cancel for message boxes asked at start, creates EmbeddedPlayer.App,
// raises Startup and runs the dispatcher until standard input closes.
// Each line read prints the visual tree as the plug-in would show it, plus what the page was asked.
// A line may first give the user's input: click NAME | toggle NAME | type NAME TEXT |
// select NAME INDEX | drag X1,Y1 X2,Y2 | openfile PATH | savefile PATH | answer OK|Cancel | wait MS
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Silverlight.Hosting;

static class Program
{
    static void Main(string[] args)
    {
        var initParams = args.Where(a => a.Contains('=') && !a.StartsWith("--"))
            .ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));
        string size = args.SkipWhile(a => a != "--size").Skip(1).FirstOrDefault() ?? "800x600";
        double[] wh = size.Split('x').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();

        // Relative addresses such as the bundled PuzzleConfig.xml resolve against the package folder.
        System.IO.Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--answer") Host.QueueMessageBox(Enum.Parse<MessageBoxResult>(args[i + 1]));
        Host.Start(() => new EmbeddedPlayer.App(), initParams, wh[0], wh[1]);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try { Act(line.Trim()); }
            catch (Exception ex) { Console.WriteLine("input failed: " + ex.GetBaseException().Message); }
            Host.WaitIdle();
            Console.Write(Host.Dump());
            Console.WriteLine("--");
        }
    }

    static void Act(string line)
    {
        string[] p = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return;
        bool reached = true;
        switch (p[0])
        {
            case "click": reached = Host.Click(Host.Find<ButtonBase>(p[1])); break;
            case "toggle": reached = Host.Toggle(Host.Find<ToggleButton>(p[1])); break;
            case "type": reached = Host.TypeText(Host.Find<TextBox>(p[1]), p.Length > 2 ? p[2] : ""); break;
            case "select": reached = Host.Select(Host.Find<Selector>(p[1]), int.Parse(p[2])); break;
            case "drag": Host.Drag(ParsePoint(p[1]), ParsePoint(p[2])); break;
            case "openfile": Host.QueueOpenFile(p[1]); break;
            case "savefile": Host.QueueSaveFile(p[1]); break;
            case "answer": Host.QueueMessageBox(Enum.Parse<MessageBoxResult>(p[1])); break;
            case "wait": Thread.Sleep(int.Parse(p[1])); break;
        }
        if (!reached) Console.WriteLine("input failed: " + p[1] + " is not shown or not enabled");
    }

    static Point ParsePoint(string s)
    {
        var v = s.Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        return new Point(v[0], v[1]);
    }
}
