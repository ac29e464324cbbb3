using System;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Camera4K2K
{
    /// <summary>
    /// 画像圧縮タイプ
    /// </summary>
    public enum Delivery
    {
        /// <summary>
        /// JPEG 2ストリーム
        /// </summary>
        DualJpeg,
    }

    /// <summary>
    /// LogOn結果
    /// </summary>
    public enum LogOnResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        Ok,
        /// <summary>
        /// 失敗
        /// </summary>
        NG,
        /// <summary>
        /// 要求したストリームが送出されていない
        /// </summary>
        StreamTypeMismatchError,
        /// <summary>
        /// 4Stream 送信とキャプチャーモードが合わない
        /// </summary>
        FourStreamModeError,
        /// <summary>
        /// カメラが応答しない
        /// </summary>
        Timeout,
    }

    /// <summary>
    /// 音声モード
    /// </summary>
    public enum AudioMode
    {
        /// <summary>
        /// 自動
        /// </summary>
        AUTO,
    }

    /// <summary>
    /// イメージキャプチャーモード
    /// </summary>
    public enum ImageCapture
    {
        /// <summary>
        /// 通常 (クロップ以外)
        /// </summary>
        None,
        /// <summary>
        /// クロップ
        /// </summary>
        ModeCrop,
    }

    /// <summary>
    /// マルチ自動設定
    /// </summary>
    public enum MultiAutoSetting
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
    }

    /// <summary>
    /// 音声コーデック
    /// </summary>
    public enum AudioCodecType
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
    }

    /// <summary>
    /// アスペクト比
    /// </summary>
    public enum RatioType
    {
        /// <summary>
        /// 4:3
        /// </summary>
        four_three,
    }

    /// <summary>
    /// 4Kカメラ機器
    /// </summary>
    public static class Camera4K2KEquipment
    {
        /// <summary>
        /// ストリームタイプ
        /// </summary>
        public enum StreamType
        {
            /// <summary>
            /// 自動
            /// </summary>
            st_auto = 0,
            /// <summary>
            /// ストリーム1 (DualHi1)
            /// </summary>
            st_1 = 1,
            /// <summary>
            /// ストリーム2
            /// </summary>
            st_2 = 2,
            /// <summary>
            /// ストリーム3
            /// </summary>
            st_3 = 3,
            /// <summary>
            /// ストリーム4
            /// </summary>
            st_4 = 4,
        }
    }

    /// <summary>
    /// 4K 標準共通機種
    /// </summary>
    public static class Camera4kStdCommon
    {
        /// <summary>
        /// 標準共通機種のカタログ名
        /// </summary>
        private static readonly string[] CATALOG_NAMES = { "CAM4K-STD100", "CAM4K-STD200", "CAM4K-STD300" };

        /// <summary>
        /// 標準共通機種か判定する
        /// </summary>
        /// <param name="catalogName">カタログ名</param>
        /// <returns>true:標準共通機種</returns>
        public static bool IsCamera4kStdCommon(string catalogName)
        {
            return Array.IndexOf(CATALOG_NAMES, catalogName) >= 0;
        }
    }
}
