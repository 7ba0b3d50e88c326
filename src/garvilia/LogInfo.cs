/*
 * Appends time-stamped lines to one log file in the per-user folder; because every caller shares
 * the single instance and locks the same object, lines written at the same time do not interleave.
 */
using System;
using System.IO;

namespace garvilia
{
    /// <summary>
    /// 日志：在保存目录的日志文件中追加带时间的行，多个线程可同时写
    /// </summary>
    class LogInfo
    {
        private static readonly LogInfo instance = new LogInfo();
        private readonly String logFile = Global.configFileSavedPath + "PrintAssistant.log";

        public static LogInfo GetInstance()
        {
            return instance;
        }

        public void WriteLine(String info)
        {
            lock (this)
            {
                File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-M-d H:mm:ss") + " " + info + Environment.NewLine);
            }
        }
    }
}
