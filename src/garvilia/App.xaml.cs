/*
 * Starts one copy of the program: the first copy shows the main window, and a later copy asks the
 * running one to show its window and then exits.
 */
using System.Windows;

namespace garvilia
{
    /// <summary>
    /// 程序入口：只运行一份，再次启动时显示已运行的那一份的窗口后退出
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (!SingleInstance.Start())
            {
                SingleInstance.ShowFirstInstance();
                Shutdown();
                return;
            }
            new MainWindow().Show();
        }
    }
}
