using System;
using System.IO;

namespace Lorvolin.Bus.Asx.FW.APLogLib
{
    /// <summary>
    /// アプリケーションログ
    /// </summary>
    public static class APLog
    {
        /// <summary>
        /// ログレベル
        /// </summary>
        public enum LogLevel
        {
            /// <summary>
            /// デバッグ
            /// </summary>
            Debug,
            /// <summary>
            /// デバッグ (Debug と同じレベル)
            /// </summary>
            DEBUG = Debug,
        }

        /// <summary>
        /// ログファイル (プログラムのフォルダの APLog.log)
        /// </summary>
        private static readonly string _logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "APLog.log");

        /// <summary>
        /// 書き込みの排他
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// ログを1行追記する
        /// </summary>
        /// <param name="command">コマンド名</param>
        /// <param name="level">ログレベル</param>
        /// <param name="text">内容</param>
        public static void Print(string command, LogLevel level, string text)
        {
            lock (_lock)
            {
                File.AppendAllText(_logFile, string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] {2} {3}{4}", DateTime.Now, level, command, text, Environment.NewLine));
            }
        }
    }
}
