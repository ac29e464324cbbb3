namespace Lorvolin.Bus.Asx.FW.CommonDefinition.Models
{
    /// <summary>
    /// ライセンス登録有無
    /// </summary>
    public enum LicenceRegistrationExistence
    {
        /// <summary>
        /// 登録あり
        /// </summary>
        REGIST_EXISTENCE_EXIST = 1,
    }

    /// <summary>
    /// ソフト区分
    /// </summary>
    public enum eSoftCategory
    {
        /// <summary>
        /// 正規版
        /// </summary>
        SOFT_CATEGORY_OFFICIAL = 1,
        /// <summary>
        /// 正規後のデモ版
        /// </summary>
        SOFT_CATEGORY_DEMO_FOR_UPDATE = 2,
        /// <summary>
        /// 通常のデモ版
        /// </summary>
        SOFT_CATEGORY_DEMO = 3,
        /// <summary>
        /// アクションエキスパート（汎用）
        /// </summary>
        SOFT_CATEGORY_ACTION_EXPERT = 4,
        /// <summary>
        /// アクションエキスパート（専用）
        /// </summary>
        SOFT_CATEGORY_DEDICATED = 5,
    }

    /// <summary>
    /// 登録区分 (登録値の末尾 "product" / "demo")
    /// </summary>
    public enum eCategory
    {
        /// <summary>
        /// 製品版
        /// </summary>
        CATEGORY_PRODUCT = 1,
        /// <summary>
        /// デモ版
        /// </summary>
        CATEGORY_DEMO = 2,
    }
}
