/*
 * Gives the CMD folder for saved commands, recomputed from the application base directory on each
 * read; this code does not create the folder.
 */
using System;
using System.IO;

namespace Common.Params
{
    /// <summary>
    /// 路径
    /// </summary>
    public static class ConstPathValue
    {
        /// <summary>
        /// 指令文件夹，在程序目录下
        /// </summary>
        public static string CMDFilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CMD"); }
        }
    }
}
