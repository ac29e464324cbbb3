namespace Lorvolin.Bus.AdminConsole.AcDocument
{
    /// <summary>
    /// 対象機器情報
    /// </summary>
    public class TargetDeviceInfo
    {
        /// <summary>
        /// 機器の種別
        /// </summary>
        public int DevType { get; set; }

        /// <summary>
        /// IPアドレス ("a.b.c.d")
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// HTTPポート番号
        /// </summary>
        public int HttpPort { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 結果のエラーコード
        /// </summary>
        public int Result { get; set; }
    }

    /// <summary>
    /// 機器のユーザ設定情報
    /// </summary>
    public class SADeviceProperty
    {
        /// <summary>
        /// 機器の状態
        /// </summary>
        public enum DeviceStates
        {
            /// <summary>
            /// 有効
            /// </summary>
            Enable,
            /// <summary>
            /// 無効
            /// </summary>
            Disable,
        }

        /// <summary>
        /// 機器の状態
        /// </summary>
        public DeviceStates DeviceStatus { get; set; }
    }
}
