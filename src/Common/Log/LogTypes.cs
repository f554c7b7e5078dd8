/*
 * Severity levels and the message record that LogHelper formats; FileNamePath picks the log
 * subfolder.
 */
using Common.Public.Enums;

namespace Common.Log
{
    /// <summary>
    /// 日志级别
    /// </summary>
    public enum ErrLevel
    {
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// 日志信息
    /// </summary>
    public class MsgInfo
    {
        public string Caption { get; set; }

        public string Content { get; set; }

        public ErrLevel ErrLevel { get; set; }

        public PathEnum FileNamePath { get; set; }
    }
}
