// Stand-in for the maker's library WelviVio.LIB / WelviVio.LIB.HYControls / WelviVio.Controls: product folders, the licence check, small helpers, message boxes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace WelviVio.LIB
{
    /// <summary>
    /// 产品信息：数据目录与用户目录
    /// </summary>
    public static class Product
    {
        /// <summary>
        /// 用户目录的设置（null 时用默认目录：ApplicationData/BraleTec）
        /// </summary>
        public static string UserDataFolder;

        /// <summary>
        /// 随程序发布的数据目录：WelviVio.dll 所在目录下的 Data，以分隔符结尾
        /// </summary>
        public static string DataLocation
        {
            get
            {
                // CodeBase is the assembly's own place even when the test runner shadow-copies it.
                string dir = Path.GetDirectoryName(new Uri(typeof(Product).Assembly.CodeBase).LocalPath);
                return Path.Combine(dir, "Data") + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// 用户数据目录（不存在时创建），以分隔符结尾
        /// </summary>
        public static string UserDataLocation
        {
            get
            {
                string dir = UserDataFolder;
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BraleTec");
                }
                Directory.CreateDirectory(dir);
                return dir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// 是否为 MEI 专业版（替代品：否）
        /// </summary>
        public static bool IsMEIPRO()
        {
            return false;
        }
    }

    /// <summary>
    /// 授权检查：始终未授权
    /// </summary>
    public static class EMIAutorizeCheck
    {
        /// <summary>
        /// 替代品中没有授权，始终返回 false
        /// </summary>
        public static bool IsEmiAuthorizeOk(EMIModuleType moduleType)
        {
            return false;
        }
    }

    public enum EMIModuleType { DrawInputPro, Pro }

    public static class EnumerableExtension
    {
        /// <summary>
        /// 是否有满足条件的项
        /// </summary>
        public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Any(predicate);
        }
    }
}

namespace WelviVio.LIB.HYControls
{
    public static class WinDPIManager
    {
        /// <summary>
        /// 屏幕 DPI 与 96 之比
        /// </summary>
        public static void GetWinFormXYDpi(ref double xZoom, ref double yZoom)
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                xZoom = graphics.DpiX / 96.0;
                yZoom = graphics.DpiY / 96.0;
            }
        }
    }
}

namespace WelviVio.Controls
{
    /// <summary>
    /// 消息框
    /// </summary>
    public static class HYMessageBox
    {
        /// <summary>
        /// 最后一次显示的文字
        /// </summary>
        public static string LastText;

        /// <summary>
        /// 设置后由它代替弹出消息框作答
        /// </summary>
        public static Func<string, DialogResult> Answer;

        /// <summary>
        /// 提示（确定）
        /// </summary>
        public static DialogResult Show(string text)
        {
            LastText = text;
            if (Answer != null)
            {
                return Answer(text);
            }
            return MessageBox.Show(text, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 警告（确定/取消）
        /// </summary>
        public static DialogResult Warning(string text)
        {
            LastText = text;
            if (Answer != null)
            {
                return Answer(text);
            }
            return MessageBox.Show(text, "警告", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }
    }
}
