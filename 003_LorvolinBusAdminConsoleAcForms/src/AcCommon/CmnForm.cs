using System.Windows.Forms;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// 管理コンソール共通フォーム
    /// </summary>
    public class CmnForm : Form
    {
        /// <summary>
        /// 表示言語 (SharedInstance.Language) の文言を取得する
        /// </summary>
        /// <param name="wordId">文言ID</param>
        /// <returns>文言</returns>
        public static string GetWord(int wordId)
        {
            return WordingCtrl.GetWord(wordId, SharedInstance.Language);
        }
    }
}
