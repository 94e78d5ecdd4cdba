/*
 * Records exceptions in a log file beside the entry assembly. For errors not flagged as
 * background, it also shows a message box and reports a critical error to MainGame. Each entry has
 * a timestamp line and a compact list of frames, and TrimLog keeps the file from growing without
 * limit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Game;

static class ErrorLog
{
    private static readonly object logLock = new object();

    /// <summary>
    /// Named after the app domain's friendly name with ".error.log" appended, in the entry
    /// assembly's folder.
    /// </summary>
    private static readonly string ErrorFile = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), AppDomain.CurrentDomain.FriendlyName + ".error.log");

    private static readonly string DateFormat = "yyyy-MM-dd HH:mm:ss";

    public static void LogException(Exception exception, bool background = false)
    {
        string msg = "ERROR: " + exception.Message;
        if (!background)
        {
            LogMessage(msg);
        }
        // The newline is added after LogMessage, so only the message box text and the file text
        // carry it.
        msg += Environment.NewLine;

        string stackTrace;
        try
        {
            stackTrace = msg + Environment.NewLine;
            var last = "";

            foreach (var frame in new StackTrace(exception, true).GetFrames())
            {
                // Each frame is written as ">Type :line (Method)", leaving out the line part when
                // no line number is known.
                var current = ">" + frame.GetMethod().DeclaringType?.ToString() + " " + (frame.GetFileLineNumber() != 0 ? ":" + frame.GetFileLineNumber().ToString() + " " : "") + "(" +  frame.GetMethod().Name + ")" + Environment.NewLine;

                // Identical consecutive frames, as in recursion, are written once.
                if (current != last)
                    stackTrace += current;
                last = current;
            }
        }
        catch
        {
            // If walking the frames throws, the runtime's own stack trace text is used instead.
            stackTrace = msg + exception.StackTrace;
        }

        // The lock stops callers on different threads from interleaving their appends.
        lock (logLock)
        {
            File.AppendAllText(ErrorFile, "[" + DateTime.Now.ToString(DateFormat) + "] " + Environment.NewLine + stackTrace + Environment.NewLine + Environment.NewLine);
        }

        if (!background)
        {
            Cursor.Show();
            MessageBox.Show(msg, AppDomain.CurrentDomain.FriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            MainGame.ReportCriticalError();
        }
    }

    public static void TrimLog()
    {
        try
        {
            if (File.Exists(ErrorFile))
            {
                var fs = File.ReadAllLines(ErrorFile);
                // A file over 255 lines keeps only its later half: 300 lines skip 150 and keep the
                // last 150. Any IO failure is ignored.
                if (fs.Length > 255)
                {
                    File.WriteAllLines(ErrorFile, fs.Skip(fs.Length / 2).ToArray());
                }
            }
        }
        catch { }
    }

    public static void LogMessage(object message) { }
}
