// スタンドイン: レコーダのオフラインエディタ (別プログラム) の代わり。
// 起動されたときの引数を1行に1つずつ標準出力と、この exe の横の StandInOfflineEditor.args.txt に書いて終わる。
using System;
using System.IO;

namespace StandInOfflineEditor
{
    /// <summary>
    /// スタンドインのオフラインエディタ
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            foreach (string arg in args)
            {
                Console.WriteLine(arg);
            }
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StandInOfflineEditor.args.txt"), args);
        }
    }
}
