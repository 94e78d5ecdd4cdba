// Stand-in for the parts of System.Windows.Forms that ErrorLog calls.
// Windows Forms does not exist for .NET on Linux: the message box is written
// to standard error instead of being shown in a dialog.
namespace System.Windows.Forms
{
    public enum MessageBoxButtons
    {
        OK
    }

    public enum MessageBoxIcon
    {
        Error
    }

    public static class MessageBox
    {
        public static void Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Console.Error.WriteLine(caption + ": " + text);
        }
    }

    public static class Cursor
    {
        public static void Show()
        {
        }
    }
}
