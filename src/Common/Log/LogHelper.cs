/*
 * Appends timestamped, tab-separated lines to log.txt under Log/<FileNamePath> in the program
 * folder. Both convenience overloads build a MsgInfo and pass it to WriteLog(MsgInfo), and
 * LogStackTrace logs its caller's stack. A static lock serialises writers within this process, and
 * the catch swallows every exception so logging does not throw to callers.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Common.Log
{
    /// <summary>
    /// 日志，追加到程序目录下的日志文件
    /// </summary>
    public static class LogHelper
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 日志文件夹
        /// </summary>
        private static readonly string LogFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        public static void WriteLog(string caption, string content, ErrLevel level = ErrLevel.Info)
        {
            WriteLog(new MsgInfo() { Caption = caption, Content = content, ErrLevel = level });
        }

        public static void WriteLog(string caption, Exception ex)
        {
            // A null ex gives null Content, which string.Format writes as an empty last field.
            WriteLog(new MsgInfo() { Caption = caption, Content = ex?.ToString(), ErrLevel = ErrLevel.Error });
        }

        public static void WriteLog(MsgInfo info)
        {
            try
            {
                lock (locker)
                {
                    // FileNamePath picks the subfolder: PathEnum.Etc gives Log/Etc/log.txt, and
                    // the default PathEnum.Log gives Log/Log/log.txt.
                    Directory.CreateDirectory(Path.Combine(LogFolder, info.FileNamePath.ToString()));
                    File.AppendAllText(Path.Combine(LogFolder, info.FileNamePath.ToString(), "log.txt"), string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}\n", DateTime.Now, info.ErrLevel, info.Caption, info.Content));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 记录调用堆栈
        /// </summary>
        public static void LogStackTrace(string caption)
        {
            // Skipping one frame leaves out LogStackTrace itself, so the trace starts at its
            // caller.
            WriteLog(caption, new StackTrace(1).ToString());
        }
    }
}
