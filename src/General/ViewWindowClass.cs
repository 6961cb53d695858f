/*
 * Wraps a few user32 calls to find the MDI client area that holds the view windows of the current
 * process, list its child windows, and show and reposition them. getWindowRect comes first because
 * it yields the client handle and size; getViewWindowList then enumerates that handle's children,
 * and ShowViewWindow and SetViewWindowPos act on the returned handles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;

namespace MelvoDex.General
{
    public static class ViewWindowClass
    {
        /// <summary>
        /// The values match the Win32 GW_* relation codes passed to GetWindow; only HWNDNEXT is
        /// used here.
        /// </summary>
        private enum WindowRelation : uint
        {
            WND_RELATION_HWNDFIRST = 0,
            WND_RELATION_HWNDLAST = 1,
            WND_RELATION_HWNDNEXT = 2,
            WND_RELATION_HWNDPREV = 3,
            WND_RELATION_OWNER = 4,
            WND_RELATION_CHILD = 5,
            WND_RELATION_ENABLEDPOPUP = 6
        }

        /// <summary>
        /// Sequential layout matches the native RECT of four ints in left, top, right, bottom
        /// order, so GetWindowRect can fill it directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WinRect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindowEx(IntPtr parentHandle, IntPtr childAfter, string lclassName, string windowTitle);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr GetWindow(IntPtr hWnd, WindowRelation relationship);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int GetWindowText(IntPtr hwnd, StringBuilder strbQueryResult, Int32 intMaxCount);

        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out WinRect bounds);

        [DllImportAttribute("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int uFlags);

        [DllImportAttribute("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// 获取Revit应用程序中画图区的区域与句柄
        /// </summary>
        /// <param name="pHwnd">画图区句柄</param>
        /// <param name="iWidth">宽度</param>
        /// <param name="iHeight">高度</param>
        public static bool getWindowRect(out IntPtr pHwnd, out int iWidth, out int iHeight)
        {
            pHwnd = IntPtr.Zero;
            iHeight = 0;
            iWidth = 0;
            // MainWindowHandle is zero when the process has no visible main window, in which case
            // all outputs stay zero and false is returned.
            IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            if (mainWindowHandle == IntPtr.Zero)
            {
                return false;
            }
            pHwnd = FindWindowEx(mainWindowHandle, IntPtr.Zero, "MDIClient", null);
            // When the main window has no MDIClient child, the next window in z-order is searched,
            // but only if both windows report the same nonzero process id, so a window of another
            // process is never used.
            if (pHwnd == IntPtr.Zero)
            {
                uint processId;
                GetWindowThreadProcessId(mainWindowHandle, out processId);
                mainWindowHandle = GetWindow(mainWindowHandle, WindowRelation.WND_RELATION_HWNDNEXT);
                if (mainWindowHandle != IntPtr.Zero)
                {
                    uint nextProcessId;
                    GetWindowThreadProcessId(mainWindowHandle, out nextProcessId);
                    if ((processId != 0 && nextProcessId != 0) && (processId == nextProcessId))
                    {
                        pHwnd = FindWindowEx(mainWindowHandle, IntPtr.Zero, "MDIClient", null);
                    }
                }
            }
            if (pHwnd == IntPtr.Zero)
            {
                return false;
            }
            WinRect rect;
            if (!GetWindowRect(pHwnd, out rect))
            {
                return false;
            }
            // GetWindowRect gives screen coordinates, and only the size is returned: Left 100 and
            // Right 1700 give a width of 1600.
            iWidth = rect.Right - rect.Left;
            iHeight = rect.Bottom - rect.Top;
            return true;
        }
        /// <summary>
        /// 取得所有的查看窗口
        /// </summary>
        /// <param name="pHwnd">Revit的画图窗口句柄</param>
        /// <param name="windowHandles">窗口句柄List</param>
        /// <param name="windowNames">窗口名称List</param>
        public static void getViewWindowList(IntPtr pHwnd, out List<IntPtr> windowHandles, out List<string> windowNames)
        {
            windowHandles = new List<IntPtr>();
            windowNames=new List<string>();

            IntPtr hWnd = IntPtr.Zero;
            // FindWindowEx with a null class and title returns each direct child in turn; passing
            // the previous handle as childAfter continues from it until zero comes back.
            hWnd = FindWindowEx(pHwnd, IntPtr.Zero, null, null);
            while (hWnd != IntPtr.Zero)
            {
                // Longer titles are cut to fit this 256-character buffer, and the name and handle
                // lists stay aligned by index.
                StringBuilder wtext = new StringBuilder(256);
                GetWindowText(hWnd, wtext, wtext.Capacity);
                windowNames.Add(wtext.ToString());   // 添加名称
                windowHandles.Add(hWnd);   // 添加指针

                hWnd = FindWindowEx(pHwnd, hWnd, null, null);
            }
        }
        /// <summary>
        /// 设置指定句柄所属窗口的位置与宽度高度
        /// </summary>
        /// <param name="handle">窗口句柄</param>
        /// <param name="x">左边位置</param>
        /// <param name="y">上边位置</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        public static void SetViewWindowPos(IntPtr handle, int x, int y, int width, int height)
        {
            // Flag 4 is SWP_NOZORDER, so the zero insert-after handle is ignored and stacking
            // order is kept; for child windows, x and y are relative to the parent's client area.
            SetWindowPos(handle, IntPtr.Zero, x, y, width, height, 4);
        }
        /// <summary>
        /// 激活画图区中指定窗口
        /// </summary>
        /// <param name="pHwnd">窗口句柄</param>
        public static void ShowViewWindow(IntPtr pHwnd)
        {
            // Command 1 is SW_SHOWNORMAL, which restores a minimized or maximized window so the
            // sizes set afterwards take effect.
            ShowWindow(pHwnd, 1);
        }
    }
}
