using System;
using System.Windows.Forms;

namespace MindManagerViewer
{
    /// <summary>The key a hook saw.</summary>
    public class KeyBoardInfo
    {
        /// <summary>The virtual key code (13 Enter, 67 C, 86 V, 88 X, ...).</summary>
        public int vkCode;
        public Keys Modifiers;
    }

    /// <summary>The message the key came with.</summary>
    public class HookEventArgs : EventArgs
    {
        public int Message;
        public IntPtr wParam;
        public IntPtr lParam;
    }

    /// <summary>
    /// Watches the keys of the host's UI thread for the viewer: Enter, the clipboard keys (Ctrl+C, Ctrl+V,
    /// Ctrl+X, Ctrl+Z) and the pane toggle (Ctrl+Shift+V), and keys the embedded browser should get (F5, Ctrl+A). A handler that answers true has taken the key, so the host does not see it. Built as a message
    /// filter of the thread's message loop.
    /// </summary>
    public class Hooks : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;

        public delegate bool HookEventHandler(HookEventArgs hookArgs, KeyBoardInfo keyBoardInfo);
        public delegate bool BrowserKeyPassThroughtEventHandler(string keys);

        public event HookEventHandler EnterEvent;
        public event HookEventHandler ViewerEvent;
        public event HookEventHandler PasteEvent;
        public event HookEventHandler CopyEvent;
        public event HookEventHandler CutEvent;
        public event HookEventHandler UndoEvent;
        public event BrowserKeyPassThroughtEventHandler BrowserKeyEvent;

        private bool _started = false;

        /// <summary>Starts watching the keys of the calling (host UI) thread, whose id is given.</summary>
        public void Start(int threadId)
        {
            if (!_started)
            {
                Application.AddMessageFilter(this);
                _started = true;
            }
        }

        public void Stop()
        {
            if (_started)
            {
                Application.RemoveMessageFilter(this);
                _started = false;
            }
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg != WM_KEYDOWN) return false;

            var info = new KeyBoardInfo { vkCode = (int)m.WParam.ToInt64() & 0xFFFF, Modifiers = Control.ModifierKeys };
            var args = new HookEventArgs { Message = m.Msg, wParam = m.WParam, lParam = m.LParam };
            Keys key = (Keys)info.vkCode;

            if (info.Modifiers == Keys.None && key == Keys.Enter) return Raise(EnterEvent, args, info);
            if (info.Modifiers == (Keys.Control | Keys.Shift) && key == Keys.V) return Raise(ViewerEvent, args, info);
            if (info.Modifiers == Keys.Control)
            {
                switch (key)
                {
                    case Keys.V: return Raise(PasteEvent, args, info);
                    case Keys.C: return Raise(CopyEvent, args, info);
                    case Keys.X: return Raise(CutEvent, args, info);
                    case Keys.Z: return Raise(UndoEvent, args, info);
                    case Keys.A: return BrowserKeyEvent != null && BrowserKeyEvent("^a");
                }
            }
            if (info.Modifiers == Keys.None && key == Keys.F5) return BrowserKeyEvent != null && BrowserKeyEvent("{F5}");
            return false;
        }

        private static bool Raise(HookEventHandler handler, HookEventArgs args, KeyBoardInfo info)
        {
            return handler != null && handler(args, info);
        }
    }
}
