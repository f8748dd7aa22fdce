// Stand-in for the maker's library HYCodeBase.WinForm: the Revit main window handle given to Form.Show.
using System;
using System.Windows.Forms;

namespace HYCodeBase.WinForm
{
    /// <summary>
    /// Revit 主窗口句柄。给定的句柄不是窗口时（如 IntPtr.Zero：Mono 下进程没有主窗口），
    /// 用一个共用的隐藏窗体代表 Revit 主窗口，使 Form.Show(owner) 可用。
    /// </summary>
    public class WindowHandle : IWin32Window
    {
        /// <summary>
        /// 代表 Revit 主窗口的隐藏窗体（首次使用时创建）
        /// </summary>
        private static Form s_mainWindow;

        private readonly IntPtr m_hWnd;

        public WindowHandle(IntPtr hWnd)
        {
            m_hWnd = hWnd;
        }

        public IntPtr Handle
        {
            get
            {
                if (m_hWnd != IntPtr.Zero && Control.FromHandle(m_hWnd) != null)
                {
                    return m_hWnd;
                }
                if (s_mainWindow == null || s_mainWindow.IsDisposed)
                {
                    s_mainWindow = new Form();
                    s_mainWindow.Text = "Revit";
                    s_mainWindow.ShowInTaskbar = false;
                }
                return s_mainWindow.Handle;
            }
        }
    }
}
