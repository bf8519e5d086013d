using System;
using Elnerex.UI;
using System.Linq;
using System.Reflection;
using Message = System.Windows.Forms.Message;
using System.Collections.Generic;
using System.Threading;

namespace Elnerex.CaptureTool.Utils
{
   /// <summary>
   /// Allows one running instance per major version; a later launch either closes the running
   /// instances or brings one of them to the front.
   /// </summary>
   public class SingleInstanceHelper
   {
   
      #region Public Methods

      public void Run()
      {
         var commandLineArgs = Environment.GetCommandLineArgs();
         // A switch matches only a whole argument, ignoring case.
         var isSwitchToCloseCommand = commandLineArgs.FirstOrDefault(arg => arg.Equals(cParamClose, StringComparison.OrdinalIgnoreCase)) != default;
         var isSwitchToCloseCommandWithWaiting = commandLineArgs.FirstOrDefault(arg => arg.Equals(cParamCloseWithWaiting, StringComparison.OrdinalIgnoreCase)) != default;
         // Close requests return before taking the mutex, so they work while another instance
         // holds it.
         if (isSwitchToCloseCommand || isSwitchToCloseCommandWithWaiting)
         {
            // we want to close all instances
            CloseAllInstances(isSwitchToCloseCommandWithWaiting);
            return;
         }
         // The mutex name carries the major version, so different major versions do not block each
         // other. The using keeps the mutex held until the message loop ends.
         using var mutex = new System.Threading.Mutex(true, cVersionId, out var isCreateNew);
         if (isCreateNew)
         {
            // our only instance:
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new CaptureToolForm());
         }
         else if(commandLineArgs.FirstOrDefault(arg => arg.Equals(cParamSysTray, StringComparison.OrdinalIgnoreCase)) == default)
         {
            // another instance is already running and was not called from minimize his window in the sysTray
            ShowFirstInstance();
         }
      }

      /// <summary>
      /// Posts WM_CLOSE to other processes with the same name whose main window answers the
      /// registered message. With waiting, it blocks until each of them has exited.
      /// </summary>
      public static void CloseAllInstances(bool closeWithWaiting = false)
      {
         var name = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
         var path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
         var id = System.Diagnostics.Process.GetCurrentProcess().Id; // this is our id
         var waitOnReqest = closeWithWaiting ? new List<System.Diagnostics.Process>() : null; // processes about to close

         foreach (var p in System.Diagnostics.Process.GetProcessesByName(name))
         {
            if (p.Id != id)
            {
               IntPtr mainWnd = FindMainWindow(p.Id);
               if (mainWnd != IntPtr.Zero
                   && IsSameApplication(mainWnd))
               {
                  // PostMessage returns at once and the target closes on its own message loop,
                  // which is why waiting needs WaitForExit.
                  WinApi.PostMessage(mainWnd, msg: WinApi.WM_CLOSE, wParam: IntPtr.Zero, lParam: IntPtr.Zero);
                  waitOnReqest?.Add(p);
               }
            }
         }
         if (waitOnReqest != null)
         {
            foreach (var p in waitOnReqest)
            {
               p.WaitForExit();
            }
         }
      }

      /// <summary>
      /// Bring the current window to front
      /// </summary>
      public static void ShowFirstInstance()
      {
         var name = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
         var id = System.Diagnostics.Process.GetCurrentProcess().Id; // this is our id

         // Only the first matching instance is activated, then the loop stops.
         foreach (var p in System.Diagnostics.Process.GetProcessesByName(name))
         {
            if (p.Id != id)
            {
               IntPtr mainWnd = FindMainWindow(p.Id);
               if (mainWnd != IntPtr.Zero
                   && IsSameApplication(mainWnd))
               {
                  // restore if we are at Taskbar:
                  WinApi.OpenIcon(mainWnd);
                  // bring it to the forground:
                  WinApi.SetForegroundWindow(mainWnd);
                  return;
               }
            }
         }
      }

      /// <summary>
      /// Returns the first visible or minimized window of the process that has WS_EX_APPWINDOW, or
      /// IntPtr.Zero if there is none. The process id reaches the callback as its second argument.
      /// </summary>
      public static IntPtr FindMainWindow(int processId)
      {
         IntPtr mainWnd = IntPtr.Zero;

         // Enum all windows in the OS, and find the first window that matches our inputs:
         WinApi.EnumWindows((wnd, wndProcId) =>
         {
            // Find the Process Id (ForegroundWindowProcessId) that owns this window (wnd):
            WinApi.GetWindowThreadProcessId(wnd, out int foregroundWindowProcessId);

            // Our target window owned by this process with the Process Id:
            if (wndProcId.ToInt32() == foregroundWindowProcessId)
            {
               // Check if this window is a visible application window:
               if ((WinApi.IsWindowVisible(wnd) || WinApi.IsIconic(wnd)) && ((WinApi.GetWindowLongPtr(wnd, WinApi.GWL.GWL_EXSTYLE).ToInt64() & cWsExAppWindow) == cWsExAppWindow))
               {
                  mainWnd = wnd;

                  // found window returning false means stop searching
                  return false;
               }
            }

            // Returning true makes EnumWindows move on to the next top-level window.
            return true;
         }, (IntPtr)processId);


         return mainWnd;
      }

      /// <summary>
      /// A window counts as ours only if its handler returns 1. SendMessage blocks until the target
      /// handles the message.
      /// </summary>
      public static bool IsSameApplication(IntPtr hWnd)
      {
         return (int)WinApi.SendMessage(hWnd, cProcessMessageId, IntPtr.Zero, IntPtr.Zero) == 1;
      }

      #endregion

      #region Public Fields

      internal static readonly int cMajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
      internal static readonly string cVersionId = $"B4B85FD5-B115-486D-964F-69AA6D07A988.{cMajorVersion}";
      internal const string cParamSysTray = "/SystemTray";

      /// <summary>
      /// RegisterWindowMessage gives the same id in every process for the same string, so all
      /// instances of one major version agree on it.
      /// </summary>
      internal static readonly int cProcessMessageId = WinApi.RegisterWindowMessage(cVersionId);

      const string cParamClose = "/Close";
      const string cParamCloseWithWaiting = "/CloseWithWaiting";

      /// <summary>
      /// WS_EX_APPWINDOW extended window style.
      /// </summary>
      const long cWsExAppWindow = 0x40000;

      #endregion
   }
}
