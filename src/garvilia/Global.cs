/*
 * Holds the shared values that the other parts read: the per-user folder, file and resource names,
 * history table sizes, preset mail servers and thread timings. The folder path is computed and
 * created when the class is first used, and it ends with a separator, so callers append file names
 * by plain concatenation.
 */
using System;
using System.IO;

namespace garvilia
{
    /// <summary>
    /// 全局常量：保存路径、语言资源、打印历史表格、邮件服务器和各线程的循环时间
    /// </summary>
    static class Global
    {
        //每个用户自己的可写目录，保存设置、打印历史、日志和每封下载邮件的附件目录；启动时即创建
        public static readonly String configFileSavedPath = createSavedPath();
        //打印历史文件
        public static readonly String configFileName = "PrintHistory.xml";

        //托盘图标，与程序放在一起
        public static readonly String printer_ico = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "printer.ico");

        //中英文字符串资源
        public static readonly String CN_resource = "garvilia/Lang/zh-CN.xaml";
        public static readonly String ENG_resource = "garvilia/Lang/en-US.xaml";

        //打印历史表格：序号加7项内容，最多显示100行
        public const int gridColumnsCount = 8;
        /// <summary>
        /// The grid has the row number plus one column for each gridItemName entry, so 1 + 7 = 8.
        /// </summary>
        public const int printJobHistoryShowMaxNumber = 100;
        //打印历史文件中每条记录的元素名，与读取的顺序一致
        public static readonly String[] gridItemName = { "PrintTime", "Time", "User", "DocName", "Page", "Size", "Result" };

        //预设的邮件服务器：{邮箱域名, IMAP地址, 端口, "SSL"或"NONE"}；下标maxServerNumber为“其它”，由用户输入
        public const int maxServerNumber = 4;
        /// <summary>
        /// Four rows, indexed 0 to 3; maxServerNumber equals the row count, so it is the first
        /// index past the table.
        /// </summary>
        public static readonly String[,] mailServerAddress =
        {
            { "163.com", "imap.163.com", "993", "SSL" },
            { "qq.com", "imap.qq.com", "993", "SSL" },
            { "gmail.com", "imap.gmail.com", "993", "SSL" },
            { "outlook.com", "outlook.office365.com", "993", "SSL" }
        };

        //线程循环时间（毫秒）：everyPart为每次休眠的单位
        public const int everyPart = 500;
        /// <summary>
        /// The longer periods are multiples of everyPart; for example, 600000 / 500 = 1200 sleeps
        /// between mail checks.
        /// </summary>
        public const int loopToGetPrintJob = 1000;
        public const int loopToWritePrintJob = 10000;
        public const int loopToGetMail = 600000;

        //主题含有此内容的邮件才会被下载打印
        public const String matchSubject = "PrintAssistant";
        //邮件中附带的打印设置文件名
        public const String printSetupFile = "PrintSetup.xml";

        //从IE代理设置中解析代理服务器地址（形如 http://host:port/）
        public const String urlHost = "http://www.example.com/";
        public const String proxyHeaderFromIE = "http://";
        public const String proxySkipFromIE = ":";

        private static String createSavedPath()
        {
            String path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrintAssistant") + Path.DirectorySeparatorChar;
            // Does nothing when the folder already exists.
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
