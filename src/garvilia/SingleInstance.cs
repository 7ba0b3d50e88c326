/*
 * Detects a running copy through a named Mutex, and wakes that copy with a registered window
 * message posted to every top-level window.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace garvilia
{
    /// <summary>
    /// 保证程序只运行一份：第一份持有命名的Mutex；之后启动的向所有顶层窗口广播WM_SHOWFIRSTINSTANCE，
    /// 第一份的MainWindow.WndProc收到后显示窗口
    /// </summary>
    static class SingleInstance
    {
        private const String name = "PrintAssistant-garvilia-SingleInstance";
        private static readonly IntPtr HWND_BROADCAST = (IntPtr)0xffff;
        /// <summary>
        /// Registering the same string returns the same message number in every process, so the
        /// sender and the receiver agree without sharing a constant.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE = RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|" + name);
        /// <summary>
        /// Held in a static field so the Mutex stays referenced while the program runs.
        /// </summary>
        private static Mutex mutex;

        /// <summary>
        /// 是第一份时返回true
        /// </summary>
        public static bool Start()
        {
            bool createdNew;
            mutex = new Mutex(true, name, out createdNew);
            return createdNew;
        }

        public static void ShowFirstInstance()
        {
            PostMessage(HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
        }

        [DllImport("user32", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(String message);

        [DllImport("user32")]
        private static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);
    }
}
