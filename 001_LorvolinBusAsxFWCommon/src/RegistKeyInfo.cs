using System;
using Lorvolin.Bus.Asx.FW.CommonDefinition.Models;

namespace Lorvolin.Bus.Asx.FW.Data
{
    /// <summary>
    /// インストール情報
    /// </summary>
    public struct InstallationInfo
    {
        /// <summary>
        /// 商品コード (ProductCode)
        /// </summary>
        public string ModelCode;

        /// <summary>
        /// 仕向け (RegionType)
        /// </summary>
        public int DestinationsCode;

        /// <summary>
        /// バージョンアップ用暗号化バージョン
        /// </summary>
        public string EncryptedVersion;

        /// <summary>
        /// 製品区分
        /// </summary>
        public string ProductCategory;
    }

    /// <summary>
    /// 登録キー情報(メイン)
    /// </summary>
    public class RegistKeyInfoMain
    {
        /// <summary>
        /// 登録キー
        /// </summary>
        public string RegistKey { get; set; }

        /// <summary>
        /// 登録番号
        /// </summary>
        public string RegistrationNo { get; set; }

        /// <summary>
        /// 製品番号
        /// </summary>
        public string ProductNo { get; set; }

        /// <summary>
        /// 製品版/デモ版 (eCategory)
        /// </summary>
        public int Category { get; set; }

        /// <summary>
        /// ソフト区分 (eSoftCategory)
        /// </summary>
        public int SoftCategory { get; set; }

        /// <summary>
        /// 仕向け
        /// </summary>
        public int Destinations { get; set; }

        /// <summary>
        /// 登録日
        /// </summary>
        public DateTime RegistrationDate { get; set; }

        /// <summary>
        /// 登録有無
        /// </summary>
        public LicenceRegistrationExistence RegistrationExistence { get; set; }
    }

    /// <summary>
    /// 登録キー情報(オプション)
    /// </summary>
    public class RegistKeyInfoOption
    {
        /// <summary>
        /// 登録キー
        /// </summary>
        public string RegistKey { get; set; }

        /// <summary>
        /// 製品版/デモ版 (eCategory)
        /// </summary>
        public int Category { get; set; }

        /// <summary>
        /// 登録日
        /// </summary>
        public DateTime RegistrationDate { get; set; }
    }
}
