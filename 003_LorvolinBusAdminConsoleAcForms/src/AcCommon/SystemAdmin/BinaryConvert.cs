/*
 * Converts a recorder settings .bin file into a two-column CSV and then reports the outcome in a
 * message box. BinaryConvertText decodes the bytes in the language's code page, checks that the
 * first entry names the expected model, and writes the CSV. It stores either the output path or an
 * error message in instance fields, and BinaryConvertResult reads those fields, so the two methods
 * must be called in that order on the same instance.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Lorvolin.Bus.AdminConsole.AcCommon.SystemAdmin
{
    /// <summary>
    /// レコーダ設定ファイル(.bin)のテキスト(.csv)変換
    /// .bin は "項目=値" を NUL で区切って並べたもの (選んだ言語のコードページ)、先頭は "MODEL=機種番号"
    /// </summary>
    public class BinaryConvert
    {
        /// <summary>
        /// 機種の項目名
        /// </summary>
        private const string MODEL_ITEM = "MODEL=";

        /// <summary>
        /// 書いた .csv (失敗時は null)
        /// </summary>
        private string _csvFile;

        /// <summary>
        /// エラー内容
        /// </summary>
        private string _error;

        /// <summary>
        /// .bin を outputDir の「ファイル名.csv」(UTF-8、1項目1行 "項目","値"、CRLF) に変換する
        /// </summary>
        /// <param name="binFile">レコーダ設定ファイル</param>
        /// <param name="outputDir">出力フォルダ</param>
        /// <param name="model">機種番号</param>
        /// <param name="language">言語 (0:日本語 … 6:ロシア語 7:中国語)</param>
        public void BinaryConvertText(string binFile, string outputDir, int model, int language)
        {
            // Both fields are cleared first so that a result left over from an earlier run on this
            // instance is never reported.
            _csvFile = null;
            _error = null;
            try
            {
                // Splitting on NUL with RemoveEmptyEntries drops the trailing terminator and any
                // doubled separators: "MODEL=12\0A=1\0\0" gives ["MODEL=12", "A=1"].
                string[] entries = GetEncoding(language).GetString(File.ReadAllBytes(binFile)).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                // An empty file, or a first entry that is not exactly "MODEL=" followed by the
                // number (for example "MODEL=12" for model 12), is rejected before anything is
                // written.
                if (entries.Length == 0 || entries[0] != MODEL_ITEM + model)
                {
                    _error = string.Format("{0} is not a recorder settings file of the chosen model ({1}).", binFile, model);
                    return;
                }
                StringBuilder csv = new StringBuilder();
                foreach (string entry in entries)
                {
                    // The split limit of 2 keeps any further '=' inside the value, so "A=x=y"
                    // gives A and "x=y"; an entry with no '=' gets an empty value.
                    string[] pair = entry.Split(new char[] { '=' }, 2);
                    csv.Append(Quote(pair[0]) + "," + Quote((pair.Length > 1) ? pair[1] : string.Empty) + "\r\n");
                }
                // For example, C:\in\rec.bin with outputDir D:\out gives D:\out\rec.csv, and an
                // existing file of that name is overwritten.
                string csvFile = Path.Combine(outputDir, Path.GetFileNameWithoutExtension(binFile) + ".csv");
                File.WriteAllText(csvFile, csv.ToString(), Encoding.UTF8);
                _csvFile = csvFile;
            }
            catch (IOException ex)
            {
                // Only IOException is caught, and its message becomes the report text; other
                // exception types leave this method uncaught.
                _error = ex.Message;
            }
        }

        /// <summary>
        /// 変換結果 (.csv のパス、またはエラー) を表示する
        /// </summary>
        public void BinaryConvertResult()
        {
            // _csvFile is assigned only after the write has succeeded, so its value alone decides
            // which box is shown.
            if (_csvFile != null)
            {
                MessageBox.Show("Converted: " + _csvFile, "bin → csv", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(_error, "bin → csv", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 言語のコードページ
        /// </summary>
        private static Encoding GetEncoding(int language)
        {
            // Any language number without its own case, such as 1 to 5, falls back to code page
            // 1252.
            switch (language)
            {
                case 0: // 日本語
                    return Encoding.GetEncoding(932);
                case 7: // 中国語
                    return Encoding.GetEncoding(936);
                case 6: // ロシア語
                    return Encoding.GetEncoding(1251);
                default:
                    return Encoding.GetEncoding(1252);
            }
        }

        /// <summary>
        /// CSV の1項目 ("" で囲み、" は二重にする)
        /// </summary>
        private static string Quote(string text)
        {
            // For example, ab"c becomes "ab""c".
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}
