// Stands in for the host's task panes, option panes and document bars: the add-in hands over the handle of its
// own window; the host shows it in a window of its own (MapHost has no docking), so it stays a real form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;

namespace Elnerex.MindManager.Host
{
    /// <summary>Puts the add-in's control (found by its handle) into a host window.</summary>
    public static class HostPaneWindow
    {
        public static Form Create(int hWnd, string caption)
        {
            var control = System.Windows.Forms.Control.FromHandle(new IntPtr(hWnd));
            var window = new Form { Text = caption, Width = 420, Height = 700, ShowInTaskbar = false };
            if (control != null)
            {
                var form = control as Form;
                if (form != null) form.TopLevel = false;
                control.Dock = DockStyle.Fill;
                window.Controls.Add(control);
                control.Visible = true;
            }
            return window;
        }
    }

    public class HostTaskPanes : TaskPanes
    {
        public List<HostTaskPane> Items { get; } = new List<HostTaskPane>();
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public TaskPane Add(int hWnd, string pImagePath, string pCaption, string pTabCaption)
        {
            var pane = new HostTaskPane(HostPaneWindow.Create(hWnd, pCaption));
            // Closing a task pane hides it (the add-in may show it again); the host deletes it (Delete).
            pane.Window.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; pane.Window.Hide(); } };
            Items.Add(pane);
            return pane;
        }
    }

    public class HostTaskPane : TaskPane
    {
        public HostTaskPane(Form window) { Window = window; }
        public Form Window { get; }
        public bool IsValid => !Window.IsDisposed;
        public bool Visible { get { return Window.Visible; } set { Window.Visible = value; } }
        public bool TabVisible { get; set; }
        public int Width { get { return Window.Width; } set { Window.Width = value; } }
        public bool IsActivated => Window.Visible;
        public void Activate() { Window.Show(); Window.Activate(); }
        public void Delete() { Window.Dispose(); }
    }

    public class HostOptionPanes : OptionPanes
    {
        public List<HostOptionPane> Items { get; } = new List<HostOptionPane>();
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
        public OptionPane Add(int hWnd, string pCaption, string pImagePath)
        {
            var pane = new HostOptionPane(HostPaneWindow.Create(hWnd, pCaption));
            Items.Add(pane);
            return pane;
        }
    }

    /// <summary>Show opens the host's options on this page: InitializeData, the page as a dialog with OK,
    /// and Submit when it is confirmed.</summary>
    public class HostOptionPane : OptionPane
    {
        public HostOptionPane(Form window)
        {
            Window = window;
            var ok = new Button { Name = "hostOptionsOk", Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Window.Controls.Add(ok);
            Window.AcceptButton = ok;
        }

        public Form Window { get; }
        public bool IsValid => !Window.IsDisposed;
        public event IOptionPaneEvents_SubmitEventHandler Submit;
        public event IOptionPaneEvents_InitializeDataEventHandler InitializeData;

        public void Show()
        {
            InitializeData?.Invoke(this);
            // A page that is a form of the add-in's is one of the open forms Mono disables while a dialog is
            // shown; it belongs to the dialog, so it is enabled again once the dialog shows.
            EventHandler shown = (s, e) => { foreach (System.Windows.Forms.Control page in Window.Controls) if (page is Form) { page.Enabled = false; page.Enabled = true; } };
            Window.Shown += shown;
            if (Window.ShowDialog() == DialogResult.OK) Submit?.Invoke(this);
            Window.Shown -= shown;
        }

        public void Delete() { Window.Dispose(); }
    }

    public class HostDocumentBars : DocumentBars
    {
        public List<HostDocumentBar> Items { get; } = new List<HostDocumentBar>();
        public IEnumerator GetEnumerator() => Items.ToArray().GetEnumerator();
        public DocumentBar Add(int hWnd, bool pIsVisible)
        {
            var bar = new HostDocumentBar(this, HostPaneWindow.Create(hWnd, "Document bar")) { IsVisible = pIsVisible };
            Items.Add(bar);
            return bar;
        }
    }

    public class HostDocumentBar : DocumentBar
    {
        private readonly HostDocumentBars _owner;
        public HostDocumentBar(HostDocumentBars owner, Form window) { _owner = owner; Window = window; }
        public Form Window { get; }
        public MmBarPlacement BarPlacement { get; set; } = MmBarPlacement.mmBarPlacementTop;
        public Size Size { get { return Window.ClientSize; } set { Window.ClientSize = value; } }
        public bool IsVisible { get { return Window.Visible; } set { Window.Visible = value; } }
        public void Delete() { _owner.Items.Remove(this); Window.Dispose(); }
    }
}
