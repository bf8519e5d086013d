using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Elnerex.UI
{
    /// <summary>
    /// The window functions of user32 that the programs call. On Windows they are user32 itself.
    /// Mono has no user32, so there the same calls work on the program's own top-level forms: each
    /// process using WinApi publishes its forms (handle, visible, minimised, app-window style) in a
    /// per-user folder and reads messages that other processes leave for it there, delivering them
    /// to the form's WndProc on its UI thread (WM_CLOSE closes the form; OpenIcon and
    /// SetForegroundWindow restore and activate it). Handles handed out by EnumWindows carry the
    /// process id, so they stay unique across processes and displays.
    /// </summary>
    public static class WinApi
    {
        public const int WM_CLOSE = 0x0010;

        public static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        public enum GWL
        {
            GWL_WNDPROC = -4,
            GWL_HINSTANCE = -6,
            GWL_HWNDPARENT = -8,
            GWL_STYLE = -16,
            GWL_EXSTYLE = -20,
            GWL_USERDATA = -21,
            GWL_ID = -12
        }

        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        private static readonly bool s_isMono = Type.GetType("Mono.Runtime") != null;

        public static int RegisterWindowMessage(string lpString)
        {
            if (!s_isMono)
                return (int)NativeMethods.RegisterWindowMessage(lpString);
            // A program that registers a message takes part in messaging: publish its forms from now on.
            MonoWindows.Start();
            // The same string gives the same id in every process (0xC000..0xFFFF, as user32 does).
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in lpString.ToUpperInvariant())
                    hash = (hash ^ c) * 16777619;
                return 0xC000 + (int)(hash % 0x3FFF);
            }
        }

        public static bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (!s_isMono)
                return NativeMethods.PostMessage(hWnd, msg, wParam, lParam);
            return MonoWindows.Post(hWnd, msg, wParam, lParam);
        }

        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (!s_isMono)
                return NativeMethods.SendMessage(hWnd, msg, wParam, lParam);
            return MonoWindows.Send(hWnd, msg, wParam, lParam);
        }

        public static bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam)
        {
            if (!s_isMono)
                return NativeMethods.EnumWindows(lpEnumFunc, lParam);
            foreach (MonoWindows.WindowInfo window in MonoWindows.All())
            {
                if (!lpEnumFunc(window.Key, lParam))
                    break;
            }
            return true;
        }

        public static int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId)
        {
            if (!s_isMono)
                return NativeMethods.GetWindowThreadProcessId(hWnd, out lpdwProcessId);
            lpdwProcessId = MonoWindows.Find(hWnd)?.ProcessId ?? 0;
            return lpdwProcessId == 0 ? 0 : 1;
        }

        public static bool IsWindowVisible(IntPtr hWnd)
        {
            if (!s_isMono)
                return NativeMethods.IsWindowVisible(hWnd);
            return MonoWindows.Find(hWnd)?.Visible ?? false;
        }

        public static bool IsIconic(IntPtr hWnd)
        {
            if (!s_isMono)
                return NativeMethods.IsIconic(hWnd);
            return MonoWindows.Find(hWnd)?.Iconic ?? false;
        }

        public static IntPtr GetWindowLongPtr(IntPtr hWnd, GWL nIndex)
        {
            if (!s_isMono)
                return IntPtr.Size == 8 ? NativeMethods.GetWindowLongPtr64(hWnd, (int)nIndex) : NativeMethods.GetWindowLong32(hWnd, (int)nIndex);
            MonoWindows.WindowInfo window = MonoWindows.Find(hWnd);
            return nIndex == GWL.GWL_EXSTYLE && window != null ? new IntPtr(window.ExStyle) : IntPtr.Zero;
        }

        public static bool OpenIcon(IntPtr hWnd)
        {
            if (!s_isMono)
                return NativeMethods.OpenIcon(hWnd);
            return MonoWindows.Post(hWnd, MonoWindows.c_openIcon, IntPtr.Zero, IntPtr.Zero);
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (!s_isMono)
                return NativeMethods.SetForegroundWindow(hWnd);
            return MonoWindows.Post(hWnd, MonoWindows.c_setForeground, IntPtr.Zero, IntPtr.Zero);
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
            internal static extern uint RegisterWindowMessage(string lpString);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            internal static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

            [DllImport("user32.dll", SetLastError = true)]
            internal static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

            [DllImport("user32.dll")]
            internal static extern bool IsWindowVisible(IntPtr hWnd);

            [DllImport("user32.dll")]
            internal static extern bool IsIconic(IntPtr hWnd);

            [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
            internal static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

            [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
            internal static extern IntPtr GetWindowLong32(IntPtr hWnd, int nIndex);

            [DllImport("user32.dll")]
            internal static extern bool OpenIcon(IntPtr hWnd);

            [DllImport("user32.dll")]
            internal static extern bool SetForegroundWindow(IntPtr hWnd);
        }

        /// <summary>
        /// Mono: the published top-level forms of every process of this user, and the mailboxes.
        /// </summary>
        private static class MonoWindows
        {
            internal const int c_openIcon = -1;
            internal const int c_setForeground = -2;
            private const long WS_EX_APPWINDOW = 0x40000;
            private const int c_sendTimeoutMs = 5000;

            internal class WindowInfo
            {
                internal IntPtr Key;
                internal int ProcessId;
                internal long Handle;
                internal bool Visible;
                internal bool Iconic;
                internal long ExStyle;
            }

            private static readonly string s_root = Path.Combine(Path.GetTempPath(), "elnerex-winapi-" + Environment.UserName);
            private static readonly int s_pid = Process.GetCurrentProcess().Id;
            private static readonly System.Windows.Forms.Timer s_timer;
            private static long s_sequence;

            static MonoWindows()
            {
                Directory.CreateDirectory(Path.Combine(s_root, "windows"));
                Directory.CreateDirectory(Inbox(s_pid));
                // The timer runs on the thread that first used WinApi (the program's UI thread).
                s_timer = new System.Windows.Forms.Timer { Interval = 200 };
                s_timer.Tick += (s, e) => { Publish(); ReadInbox(); };
                s_timer.Start();
                AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                {
                    TryDelete(WindowsFile(s_pid));
                    try { Directory.Delete(Inbox(s_pid), true); } catch (Exception) { }
                };
                Publish();
            }

            /// <summary>Runs the static constructor (publishing and the mailbox timer).</summary>
            internal static void Start() { }

            private static string Inbox(int pid) => Path.Combine(s_root, "inbox", pid.ToString());

            private static string WindowsFile(int pid) => Path.Combine(s_root, "windows", pid.ToString());

            private static IntPtr MakeKey(int pid, long handle) => new IntPtr(((long)pid << 32) | (handle & 0xFFFFFFFFL));

            private static void TryDelete(string path)
            {
                try { File.Delete(path); } catch (Exception) { }
            }

            private static void Publish()
            {
                var lines = new List<string>();
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!form.IsHandleCreated || !form.TopLevel)
                        continue;
                    lines.Add(string.Join(" ", form.Handle.ToInt64(), form.Visible ? 1 : 0,
                        form.WindowState == FormWindowState.Minimized ? 1 : 0, form.ShowInTaskbar ? WS_EX_APPWINDOW : 0));
                }
                string file = WindowsFile(s_pid);
                try
                {
                    File.WriteAllLines(file + ".tmp", lines);
                    TryDelete(file);
                    File.Move(file + ".tmp", file);
                }
                catch (IOException) { }
            }

            internal static IEnumerable<WindowInfo> All()
            {
                Publish();
                var result = new List<WindowInfo>();
                foreach (string file in Directory.GetFiles(Path.Combine(s_root, "windows")))
                {
                    if (!int.TryParse(Path.GetFileName(file), out int pid))
                        continue;
                    if (!IsAlive(pid))
                    {
                        TryDelete(file);
                        continue;
                    }
                    string[] lines;
                    try { lines = File.ReadAllLines(file); } catch (IOException) { continue; }
                    foreach (string line in lines)
                    {
                        string[] parts = line.Split(' ');
                        if (parts.Length < 4)
                            continue;
                        long handle = long.Parse(parts[0]);
                        result.Add(new WindowInfo
                        {
                            Key = MakeKey(pid, handle),
                            ProcessId = pid,
                            Handle = handle,
                            Visible = parts[1] == "1",
                            Iconic = parts[2] == "1",
                            ExStyle = long.Parse(parts[3]),
                        });
                    }
                }
                return result;
            }

            /// <summary>A key from EnumWindows, or a form handle of this process.</summary>
            internal static WindowInfo Find(IntPtr hWnd)
            {
                List<WindowInfo> all = All().ToList();
                return all.FirstOrDefault(w => w.Key == hWnd)
                    ?? all.FirstOrDefault(w => w.ProcessId == s_pid && w.Handle == hWnd.ToInt64());
            }

            private static bool IsAlive(int pid)
            {
                try { return !Process.GetProcessById(pid).HasExited; }
                catch (ArgumentException) { return false; }
                catch (InvalidOperationException) { return false; }
            }

            internal static bool Post(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
            {
                if (hWnd == HWND_BROADCAST)
                {
                    foreach (WindowInfo window in All())
                        Deliver(window, msg, wParam, lParam, null);
                    return true;
                }
                WindowInfo target = Find(hWnd);
                return target != null && Deliver(target, msg, wParam, lParam, null);
            }

            internal static IntPtr Send(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
            {
                WindowInfo target = Find(hWnd);
                if (target == null)
                    return IntPtr.Zero;
                if (target.ProcessId == s_pid)
                    return Dispatch(target.Handle, msg, wParam, lParam);
                string reply = Path.Combine(Inbox(s_pid), "reply-" + Interlocked.Increment(ref s_sequence) + "-" + Guid.NewGuid().ToString("N"));
                if (!Deliver(target, msg, wParam, lParam, reply))
                    return IntPtr.Zero;
                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < c_sendTimeoutMs && IsAlive(target.ProcessId))
                {
                    if (File.Exists(reply))
                    {
                        try
                        {
                            long result = long.Parse(File.ReadAllText(reply).Trim());
                            TryDelete(reply);
                            return new IntPtr(result);
                        }
                        catch (Exception) { }
                    }
                    Thread.Sleep(20);
                }
                return IntPtr.Zero;
            }

            private static bool Deliver(WindowInfo target, int msg, IntPtr wParam, IntPtr lParam, string replyPath)
            {
                if (target.ProcessId == s_pid && replyPath == null)
                {
                    SynchronizationContext.Current?.Post(_ => Dispatch(target.Handle, msg, wParam, lParam), null);
                    if (SynchronizationContext.Current != null)
                        return true;
                }
                string inbox = Inbox(target.ProcessId);
                if (!Directory.Exists(inbox))
                    return false;
                string name = Path.Combine(inbox, DateTime.UtcNow.Ticks.ToString("D20") + "-" + Guid.NewGuid().ToString("N"));
                File.WriteAllText(name + ".tmp", string.Join(" ", target.Handle, msg, wParam.ToInt64(), lParam.ToInt64(), replyPath ?? "-"));
                File.Move(name + ".tmp", name + ".msg");
                return true;
            }

            private static void ReadInbox()
            {
                string inbox = Inbox(s_pid);
                if (!Directory.Exists(inbox))
                    return;
                foreach (string file in Directory.GetFiles(inbox, "*.msg").OrderBy(f => f, StringComparer.Ordinal))
                {
                    string[] parts;
                    try { parts = File.ReadAllText(file).Split(new[] { ' ' }, 5); } catch (IOException) { continue; }
                    TryDelete(file);
                    if (parts.Length < 5)
                        continue;
                    IntPtr result = Dispatch(long.Parse(parts[0]), int.Parse(parts[1]), new IntPtr(long.Parse(parts[2])), new IntPtr(long.Parse(parts[3])));
                    if (parts[4] != "-")
                    {
                        try
                        {
                            File.WriteAllText(parts[4] + ".tmp", result.ToInt64().ToString());
                            File.Move(parts[4] + ".tmp", parts[4]);
                        }
                        catch (IOException) { }
                    }
                }
            }

            /// <summary>Runs the message on the form (on its UI thread) and returns its result.</summary>
            private static IntPtr Dispatch(long handle, int msg, IntPtr wParam, IntPtr lParam)
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.IsHandleCreated && f.Handle.ToInt64() == handle);
                if (form == null || form.IsDisposed)
                    return IntPtr.Zero;
                if (form.InvokeRequired)
                    return (IntPtr)form.Invoke(new Func<IntPtr>(() => Dispatch(handle, msg, wParam, lParam)));
                switch (msg)
                {
                    case WM_CLOSE:
                        form.Close();
                        return IntPtr.Zero;
                    case c_openIcon:
                        if (form.WindowState == FormWindowState.Minimized)
                            form.WindowState = FormWindowState.Normal;
                        return new IntPtr(1);
                    case c_setForeground:
                        form.Activate();
                        form.BringToFront();
                        return new IntPtr(1);
                }
                Message message = Message.Create(form.Handle, msg, wParam, lParam);
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Message).MakeByRefType() }, null);
                object[] args = { message };
                wndProc.Invoke(form, args);
                return ((Message)args[0]).Result;
            }
        }
    }
}
