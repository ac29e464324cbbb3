using System.Collections.Generic;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// レコーダ情報一覧 (EditorRecInfo.xml)
    /// </summary>
    public class XmlDataListClass
    {
        /// <summary>
        /// レコーダ情報
        /// </summary>
        public List<XmlDataClass> XmlData_List { get; set; } = new List<XmlDataClass>();
    }

    /// <summary>
    /// レコーダ情報 (機種とバージョン)
    /// </summary>
    public class XmlDataClass
    {
        /// <summary>
        /// 機種 (SelectPropForm.ModelCode の値)
        /// </summary>
        public int Model { get; set; }

        /// <summary>
        /// 表示バージョン
        /// </summary>
        public string DispVer { get; set; }

        /// <summary>
        /// オフラインエディタに渡すバージョン
        /// </summary>
        public string ArgVer { get; set; }

        /// <summary>
        /// .ofd ファイルのバージョン
        /// </summary>
        public string BinVer { get; set; }
    }
}
