/*
 * Prints the id of the process that owns the window whose decimal handle is the only argument, and
 * exits 0 on success.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

internal class WindowAudio
{
    [DllImport("user32.dll")]
    private static extern bool IsWindow(IntPtr hwnd);

    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(IntPtr hwnd, out uint pid);

    private static int Main(string[] args)
    {
        long handleValue;
        // NumberStyles.None accepts digits only, so a sign, space or separator fails to parse; a
        // missing, extra, unparsable or non-positive argument exits 2.
        if (args.Length != 1 || !long.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out handleValue) || handleValue <= 0)
        {
            return 2;
        }

        IntPtr hwnd = new IntPtr(handleValue);
        uint pid;
        // Exits 3 when the handle names no window or the owning process id comes back as zero.
        if (!IsWindow(hwnd) || GetWindowThreadProcessId(hwnd, out pid) == 0 || pid == 0)
        {
            return 3;
        }

        Console.WriteLine(pid.ToString(CultureInfo.InvariantCulture));
        return 0;
    }
}
