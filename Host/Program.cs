// The start: runs the game's frames at a fixed 1/30 s step, paced to real time, and reads the
// user's taps as commands from standard input, one a line (see GameHost.Execute).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new GameHost(Console.Out);
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        }) { IsBackground = true };
        reader.Start();

        host.Start();
        var clock = Stopwatch.StartNew();
        double next = 0, waitUntil = 0;
        while (!host.Quit)
        {
            double now = clock.Elapsed.TotalSeconds;
            if (now < next) { Thread.Sleep(Math.Max(1, (int)((next - now) * 1000))); continue; }
            next += GameHost.FrameTime;
            host.Frame();
            if (host.GameTime < waitUntil) continue;
            while (!host.Quit && host.GameTime >= waitUntil && lines.TryTake(out string command))
            {
                float wait = host.Execute(command);
                if (wait > 0) waitUntil = host.GameTime + wait;
            }
        }
        host.Stop();
        return 0;
    }
}
