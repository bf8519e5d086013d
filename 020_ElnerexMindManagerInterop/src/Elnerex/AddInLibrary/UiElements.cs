using System;
using System.Drawing;
using System.Windows.Forms;
using Elnerex.AddInLibrary.Data;
using Elnerex.AddInLibrary.UI;
using Mm = Elnerex.MindManager.Interop;

namespace Elnerex.AddInLibrary
{
    /// <summary>The host menus an add-in command can be placed in.</summary>
    public enum DynamicMenu
    {
        ImportFile, ExportFile, ExportCSV, ExportAndSend, SendTo, TBDynamicExportType, TBDynamicSendType, TBDynamicImportType
    }

    public interface IDynamicMenu
    {
        bool AddMenuItem(DynamicMenu menu, InteractiveCommand command);
    }

    /// <summary>Ids of the host's ribbon tabs.</summary>
    public static class RibbonTabs
    {
        public const string QUERIES = "http://www.elnerex.com/MindManager/Ribbon/2007/QueriesTab";
    }

    public interface IApplicationRibbon
    {
        /// <summary>The ribbon tab of that id, or null when the host shows no such tab.</summary>
        IRibbonTab FindTab(string tabId);
    }


    public enum TaskPanePreTranslateInput { None, PreTranslateMessage }

    public interface IUiTaskPanes
    {
        UiTaskPane CreateTaskPane(IntPtr controlHandle, string imagePath, string caption, string shortCaption);
    }
}

namespace Elnerex.AddInLibrary.UI
{
    /// <summary>A tab of the host's ribbon.</summary>
    public interface IRibbonTab : IDisposable
    {
        IRibbonGroup FindRibbonGroup(string groupUri);
    }

    /// <summary>A group of a ribbon tab, where an add-in places its buttons.</summary>
    public interface IRibbonGroup : IDisposable
    {
        UiControl AddButton(InteractiveCommand command);
    }
}

namespace Elnerex.AddInLibrary.Data
{
    /// <summary>A control the add-in placed on the host's ribbon.</summary>
    public class UiControl : IDisposable
    {
        private Action m_delete;

        internal UiControl(Action delete)
        {
            m_delete = delete;
        }

        public void Delete()
        {
            m_delete?.Invoke();
            m_delete = null;
        }

        public void Dispose()
        {
            m_delete = null;
        }
    }

    /// <summary>
    /// A task pane that shows an add-in's control; the host without task panes shows it in a window of its own.
    /// </summary>
    public class UiTaskPane : IDisposable
    {
        private Form m_window;

        internal UiTaskPane(Control control, string caption)
        {
            m_window = new Form { Text = caption, ClientSize = new Size(360, 600), ShowInTaskbar = false };
            if (control != null)
            {
                // A form (an add-in's window shown in the pane) becomes a child window of the pane.
                if (control is Form form)
                {
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                    form.Visible = true;
                }
                control.Dock = DockStyle.Fill;
                m_window.Controls.Add(control);
                // The host's pane window exists (hidden) from its creation, so the add-in's window keeps its handle.
                IntPtr windowHandle = m_window.Handle, controlHandle = control.Handle;
            }
            m_window.FormClosing += (sender, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    m_window.Hide();
                }
            };
        }

        public TaskPanePreTranslateInput PreTranslateInputType { get; set; }

        public bool IsValid => m_window != null && !m_window.IsDisposed;

        public bool IsActivated => IsValid && m_window.Visible;

        public bool Visible
        {
            get => IsValid && m_window.Visible;
            set { if (IsValid) m_window.Visible = value; }
        }

        public void Activate()
        {
            if (!IsValid)
                return;
            m_window.Show();
            m_window.Activate();
        }

        public void Delete()
        {
            if (IsValid)
            {
                m_window.Controls.Clear();
                m_window.Dispose();
            }
            m_window = null;
        }

        public void Dispose()
        {
            Delete();
        }
    }
}
