/*
 * Looks up display strings by ID in a tab-separated file kept next to the program. The file is
 * loaded into a static dictionary on first use. Only two text columns are read, so Japanese gets
 * the first text and every other language gets the second.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// 文言管理 (プログラムのフォルダの Wording.txt: 文言ID、日本語、英語をタブ区切りで1行ずつ)
    /// </summary>
    public static class WordingCtrl
    {
        /// <summary>
        /// 言語
        /// </summary>
        public enum LanguageType
        {
            Japanese,
            English,
            French,
            Italian,
            German,
            Spanish,
            Russian,
            Chinese,
            Thai,
        }

        /// <summary>
        /// 文言ファイル名
        /// </summary>
        private const string WORDING_FILENAME = "Wording.txt";

        /// <summary>
        /// 文言IDごとの文言 (日本語、英語)
        /// </summary>
        private static Dictionary<int, string[]> _words;

        /// <summary>
        /// 文言を取得する (日本語以外は英語)
        /// </summary>
        /// <param name="wordId">文言ID</param>
        /// <param name="language">言語</param>
        /// <returns>文言、IDがなければ空文字</returns>
        public static string GetWord(int wordId, LanguageType language)
        {
            // The dictionary is built completely in a local variable and assigned afterwards. If
            // reading or parsing fails, _words stays null and the next call tries again.
            if (_words == null)
            {
                Dictionary<int, string[]> words = new Dictionary<int, string[]>();
                foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WORDING_FILENAME)))
                {
                    string[] items = line.Split('\t');
                    // A later line with the same ID overwrites an earlier one, and columns after
                    // the third are ignored.
                    words[int.Parse(items[0])] = new string[] { items[1], items[2] };
                }
                _words = words;
            }
            string[] word;
            if (!_words.TryGetValue(wordId, out word))
            {
                return string.Empty;
            }
            // For example, French maps to index 1, the English text.
            return word[(language == LanguageType.Japanese) ? 0 : 1];
        }
    }
}
