// Stands in for the phone: starts the real App against the server given as the argument (default
// http://127.0.0.1:5080/), prints the screen, then runs one command a line from stdin and prints the screen again.
// A dialog waiting for input (confirm, photo path) gets the next line instead.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ZENTETOR.APP;
using ZENTETOR.APP.DataService;

namespace ZENTETOR.Host
{
    /// <summary>Console.In for the app's dialogs: lines queued by the host (or a test); empty and not Blocking = end of input.</summary>
    public class HostInput : TextReader
    {
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        int waiting;

        public bool Blocking { get; set; }
        public bool Waiting => Volatile.Read(ref waiting) > 0;

        public void Add(string line) => lines.Add(line);

        public void End() => lines.CompleteAdding();

        public override string ReadLine()
        {
            if (lines.TryTake(out var line) || !Blocking) return line;
            Interlocked.Increment(ref waiting);
            try
            {
                // a dialog on the main loop keeps the loop running while it waits, as a modal dialog does
                while (!lines.TryTake(out line, 20))
                {
                    if (lines.IsCompleted) return null;
                    Platform.RunPending();
                }
                return line;
            }
            finally { Interlocked.Decrement(ref waiting); }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = args.Length > 0 ? args[0].TrimEnd('/') + "/" : "http://127.0.0.1:5080/";
            var stdin = Console.In;
            var input = new HostInput { Blocking = true };
            Console.SetIn(input);
            Platform.Init();
            WebApiClient.BaseUrl = App.FileHost = server;
            Platform.Start(Platform.Invoke(() => new App()));
            Console.WriteLine(Settle(input));
            string line;
            while ((line = stdin.ReadLine()) != null)
            {
                if (input.Waiting) input.Add(line);
                else if (line.Trim() == "quit") break;
                else if (line.Trim().Length == 0) continue;
                else
                {
                    var command = line;
                    Platform.Post(() =>
                    {
                        try { Screen.Run(command); }
                        catch (Exception e) when (e is InvalidOperationException || e is FormatException) { Console.WriteLine("[error] " + e.Message.Split('\n')[0]); }
                    });
                }
                var screen = Settle(input);
                if (screen != null) Console.WriteLine(screen);
            }
            input.End();
        }

        // Waits until the screen stays the same for 300 ms (at most 5 s), or a dialog waits for input (then null).
        static string Settle(HostInput input)
        {
            string last = null;
            var clock = Stopwatch.StartNew();
            var stableSince = 0L;
            while (true)
            {
                Thread.Sleep(50);
                if (input.Waiting) return null;
                var screen = Screen.Render();
                if (screen != last) { last = screen; stableSince = clock.ElapsedMilliseconds; }
                else if (clock.ElapsedMilliseconds - stableSince >= 300 || clock.ElapsedMilliseconds > 5000) return screen;
            }
        }
    }
}
