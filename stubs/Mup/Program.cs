// Stand-in for the SSD firmware updater (Mup.exe): it flashes nothing. It only creates the pipe,
// starts mupwin and plays the updater's side of the 256-byte frame exchange, so that every job of
// the window after the agreement can be tried.
//
//   Mup.exe <path to mupwin.exe> <current revision> <new revision> [drive count] [final frame]
//   Mup.exe /afterproc <port> <window pid>
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading;
using mupgui;

namespace mupstub
{
    static class Program
    {
        // The port only names the pipe: "MupPipe5000".
        private const int Port = 5000;

        private static NamedPipeServerStream pipe = null;

        static int Main(string[] args)
        {
            try
            {
                if (args.Length == 3 && args[0] == "/afterproc")
                {
                    /* Restarted by the window's watchdog: take the window back and wait for "WC" */
                    CreatePipe(int.Parse(args[1]));
                    pipe.WaitForConnection();
                    ReadFrame();
                    return 0;
                }
                if (args.Length < 3 || args[1].Length != Constants.FwRevSize || args[2].Length != Constants.FwRevSize)
                {
                    Console.Error.WriteLine("usage: Mup.exe <path to mupwin.exe> <current revision, 8 characters> <new revision, 8 characters> [drive count, default 1] [final frame, default UE0]");
                    Console.Error.WriteLine("       Mup.exe /afterproc <port> <window pid>");
                    return 2;
                }
                return Update(args);
            }
            catch (IOException)
            {
                // The window has gone: end quietly.
                return 0;
            }
        }

        private static int Update(string[] args)
        {
            string CurRev = args[1];
            string NewRev = args[2];
            int DevCount = args.Length > 3 ? int.Parse(args[3]) : 1;
            string FinalFrame = args.Length > 4 ? args[4] : "UE0";
            string MyExe = Assembly.GetEntryAssembly().Location;

            CreatePipe(Port);
            // The window takes the integers as port and pid and the second other argument as the
            // updater's path, so the path is quoted.
            Process.Start(args[0], String.Format("{0} \"{1}\" {2}", Port, MyExe, Process.GetCurrentProcess().Id));
            pipe.WaitForConnection();

            /* Exactly three frames: Accept reads three on the window's UI thread */
            WriteFrame("CP" + Path.GetDirectoryName(MyExe));
            WriteFrame("DC" + DevCount);
            WriteFrame("CR" + CurRev + NewRev);

            if (CurRev == NewRev)
            {
                /* The window ends there: wait for "WC" */
                ReadFrame();
                return 0;
            }
            // "US" starts the update; any other frame or a closed pipe (Decline) ends it.
            if (ReadFrame() != "US")
                return 0;

            for (int dev = 0; dev < DevCount; dev++)
            {
                for (int percent = 25; percent < 100; percent += 25)
                {
                    Thread.Sleep(500);
                    WriteFrame("PR" + percent);
                }
                Thread.Sleep(500);
                WriteFrame("NR" + NewRev);
            }
            WriteFrame(FinalFrame);
            ReadFrame();
            return 0;
        }

        private static void CreatePipe(int port)
        {
            pipe = new NamedPipeServerStream(String.Format("MupPipe{0}", port), PipeDirection.InOut, 1, PipeTransmissionMode.Byte);
        }

        /* Updater to window: UTF-16LE text padded with zeros to a full frame */
        private static void WriteFrame(string text)
        {
            byte[] bytes = new byte[Constants.ConnBufSize];
            // The window reads up to the first two-byte zero, so the last character stays zero.
            Encoding.Unicode.GetBytes(text, 0, Math.Min(text.Length, Constants.ConnBufSize / 2 - 1), bytes, 0);
            pipe.Write(bytes, 0, bytes.Length);
        }

        /* Window to updater: ANSI text padded with zeros; null when the window closed the pipe */
        private static string ReadFrame()
        {
            byte[] bytes = new byte[Constants.ConnBufSize];
            int got = 0;
            while (got < bytes.Length)
            {
                int n = pipe.Read(bytes, got, bytes.Length - got);
                if (n == 0)
                    return null;
                got += n;
            }
            return Encoding.Default.GetString(bytes).TrimEnd('\0');
        }
    }
}
