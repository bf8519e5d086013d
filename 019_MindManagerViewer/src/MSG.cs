using System;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>A window message as IPreviewHandler.TranslateAccelerator takes it (the Win32 MSG structure).</summary>
[StructLayout(LayoutKind.Sequential)]
public struct MSG
{
    public IntPtr hwnd;
    public int message;
    public IntPtr wParam;
    public IntPtr lParam;
    public int time;
    public Point pt;
}
