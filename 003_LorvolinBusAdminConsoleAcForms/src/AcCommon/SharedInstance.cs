using System;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// 仕向け
    /// </summary>
    public enum CountryDestinationTypes
    {
        /// <summary>
        /// 日本
        /// </summary>
        JP,
        /// <summary>
        /// 欧州
        /// </summary>
        Europe,
        /// <summary>
        /// アジア
        /// </summary>
        Asia,
        /// <summary>
        /// 中国
        /// </summary>
        Ch,
    }

    /// <summary>
    /// アプリケーションログ
    /// </summary>
    public class AppLog
    {
        /// <summary>
        /// 時刻付きで1行書く
        /// </summary>
        public void Write(string text)
        {
            APLog.Print("AdminConsole", APLog.LogLevel.Debug, text);
        }
    }

    /// <summary>
    /// 管理コンソール共有設定
    /// </summary>
    public static class SharedInstance
    {
        /// <summary>
        /// データフォルダ (EditorRecInfo.xml と .ofd、既定はプログラムのフォルダ)
        /// </summary>
        public static string DataPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// ログ出力
        /// </summary>
        public static bool EnableLog { get; set; }

        /// <summary>
        /// 仕向け
        /// </summary>
        public static CountryDestinationTypes CountryDestinationType { get; set; }

        /// <summary>
        /// 表示言語
        /// </summary>
        public static WordingCtrl.LanguageType Language { get; set; }

        /// <summary>
        /// アプリケーションログ
        /// </summary>
        public static AppLog AppLog { get; } = new AppLog();
    }
}
