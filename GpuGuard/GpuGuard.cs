/*
 * Raises the GPU scheduling priority class of processes whose IDs arrive one per line on standard
 * input, writes one JSON result line per attempt, and restores each enrolled process's original
 * class when input ends or an exception escapes. With "--probe <pid>" it instead prints that
 * process's current class and exits with code 0 only when the read succeeded. Enrolled handles
 * stay open in the dictionary until the finally block uses and closes them.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

class GpuGuard {
    [DllImport("kernel32.dll", SetLastError = true)]
    static extern IntPtr OpenProcess(uint access, bool inherit, int pid);
    [DllImport("kernel32.dll")]
    static extern bool CloseHandle(IntPtr handle);
    [DllImport("gdi32.dll")]
    static extern int D3DKMTGetProcessSchedulingPriorityClass(IntPtr handle, out int value);
    [DllImport("gdi32.dll")]
    static extern int D3DKMTSetProcessSchedulingPriorityClass(IntPtr handle, int value);
    class Entry { public IntPtr Handle; public int Original; }
    static void Main(string[] args) {
        if (args.Length == 2 && args[0] == "--probe") {
            int pid;
            if (!int.TryParse(args[1], out pid) || pid <= 0) {
                Environment.ExitCode = 1;
                return;
            }
            // PROCESS_QUERY_INFORMATION | PROCESS_SET_INFORMATION
            IntPtr h = OpenProcess(0x600u, false, pid);
            if (h == IntPtr.Zero) {
                Environment.ExitCode = 1;
                return;
            }
            int value;
            int status = D3DKMTGetProcessSchedulingPriorityClass(h, out value);
            CloseHandle(h);
            Console.WriteLine(value);
            // A nonzero status from the read gives exit code 1.
            Environment.ExitCode = status == 0 ? 0 : 1;
            return;
        }
        Dictionary<int, Entry> enrolled = new Dictionary<int, Entry>();
        try {
            string line;
            while ((line = Console.ReadLine()) != null) {
                int pid;
                // Skipping already enrolled IDs keeps a repeat from opening a second handle or
                // overwriting the stored original class.
                if (!int.TryParse(line, out pid) || pid <= 0 || enrolled.ContainsKey(pid)) {
                    continue;
                }
                // Raise the scheduling priority class and remember the process's original class.
                IntPtr h = OpenProcess(0x600u, false, pid);
                if (h == IntPtr.Zero) {
                    // GetLastWin32Error is meaningful here because OpenProcess is declared with
                    // SetLastError.
                    Console.WriteLine("{\"pid\":" + pid + ",\"ok\":false,\"win32\":" + Marshal.GetLastWin32Error() + "}");
                    continue;
                }
                int original;
                int status = D3DKMTGetProcessSchedulingPriorityClass(h, out original);
                if (status == 0) {
                    // The entry is stored before raising, so the original class is restored even
                    // if the raise fails.
                    enrolled.Add(pid, new Entry { Handle = h, Original = original });
                    // Math.Max never lowers a class: original 2 becomes 4, original 5 stays 5.
                    status = D3DKMTSetProcessSchedulingPriorityClass(h, Math.Max(original, 4));
                } else {
                    CloseHandle(h);
                }
                // Stays -1 in the output when the read or raise failed.
                int current = -1;
                if (status == 0) {
                    status = D3DKMTGetProcessSchedulingPriorityClass(h, out current);
                }
                // ok requires a fresh read confirming the class is at least 4.
                Console.WriteLine("{\"pid\":" + pid + ",\"ok\":" + ((status == 0 && current >= 4) ? "true" : "false") + ",\"status\":" + status + ",\"priority\":" + current + "}");
            }
        } finally {
            // Restore results are not checked; each handle is closed after its restore.
            foreach (Entry held in enrolled.Values) {
                D3DKMTSetProcessSchedulingPriorityClass(held.Handle, held.Original);
                CloseHandle(held.Handle);
            }
        }
    }
}
