// The console player: loads the title, steps frames at 60 per second and runs typed lines on the frame thread.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// A background thread queues each console line and marks the queue complete at end of input. The
/// main loop echoes queued lines through Host.Command, then steps once when the stopwatch passes
/// the due time, otherwise sleeping until then. It returns 0 on quit, on a quit request, or when
/// input has ended and the queue is drained.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string save = Path.Combine(Directory.GetCurrentDirectory(), "run", "save");
        Directory.CreateDirectory(save);
        Host.Start(save);

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string l;
            while ((l = Console.ReadLine()) != null) lines.Add(l);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        const double frame = 1.0 / 60.0;
        var clock = Stopwatch.StartNew();
        double next = 0;
        while (true)
        {
            while (lines.TryTake(out var line))
            {
                Console.WriteLine("> " + line);
                if (!Host.Command(line)) return 0;
                if (Application.QuitRequested) { Console.WriteLine("Application.Quit"); return 0; }
            }
            if (lines.IsCompleted) return 0;
            double now = clock.Elapsed.TotalSeconds;
            if (now >= next)
            {
                EngineHost.Step((float)frame);
                // next advances by a fixed 1/60 rather than jumping to now, so after a late frame
                // the following ones come sooner until the schedule is met.
                next += frame;
                if (now - next > 0.25) next = now; // don't try to catch up after a stall
            }
            else Thread.Sleep(Math.Max(0, (int)((next - now) * 1000)));
        }
    }
}
