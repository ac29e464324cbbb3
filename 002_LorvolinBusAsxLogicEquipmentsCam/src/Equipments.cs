/*
 * Plain data types shared by the camera logic: the encoder channel's base and ordered stream
 * types, plus enumerations for layout resolution, area layout form, area quoridor form and
 * compression type. Nothing here has behaviour of its own; callers such as the log-on code set and
 * read these values.
 */
namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// エンコーダチャンネル情報
    /// </summary>
    public class EncoderChInfo
    {
        /// <summary>
        /// 送出モードのストリームタイプ (1:DualHi1)
        /// </summary>
        public int BaseStreamType { get; set; }

        /// <summary>
        /// オーダーされているストリームタイプ (LogOn後は最後に試したストリーム)
        /// </summary>
        public int StreamType { get; set; }
    }

    /// <summary>
    /// レイアウトの解像度
    /// </summary>
    public enum ResolutionType
    {
        /// <summary>
        /// Members have no explicit values, so each one's integer is its position, starting at 0
        /// here; inserting or reordering a member shifts the integer of every member after it,
        /// which matters wherever these values are stored or compared as numbers.
        /// </summary>
        r320_480_2CH,
        r1280_720_3CH,
        r800_450_3CH_FHD_PLUS,
        r800_450_3CH_FISHEYE,
        r640_480_2CH,
        r640_360_2CH_FHD,
        r640_360_2CH_FISHEYE,
        r960_600_3CHFULL_16_10,
        r1280_720_2CH,
        r1280_720_2CH_16_10,
        r1280_720_2CH_FISHEYE,
        r1600_1200_1CH_16_10,
        r640_480_3CH,
        r640_360_3CH_FHD,
        r640_400_3CH_WXGA,
        r640_480_4CH,
        r640_360_4CH_FHD,
        r640_400_4CH_WXGA,
        r960_600_3CH_16_10,
        r960_600_4CH_16_10,
        r640_380_3CH_FISHEYE,
        r640_360_3CH_FISHEYE,
        r640_380_4CH_FISHEYE,
        r640_360_4CH_FISHEYE,
        r320_240_3CH,
        r320_180_3CH_FHD,
        r320_200_3CH_WXGA,
        r320_240_4CH,
        r320_180_4CH_FHD,
        r320_200_4CH_WXGA,
        r320_190_3CH_FISHEYE,
        r320_180_3CH_FISHEYE,
        r320_190_4CH_FISHEYE,
        r320_180_4CH_FISHEYE,
        r1920_1200_2CH_16_10,
        r1600_1200_4_3,
        r2560_640_3CH_4x1,
        r2560_640_3CH_4x1_FHD,
        r2560_640_3CH_4x1_WXGA,
        r3840_960_3CH_4x1,
        /// <summary>
        /// The trailing comma is legal C#, and adding new members after this one keeps every
        /// existing integer value unchanged.
        /// </summary>
        r4000_1200_4CH_3_3x1,
    }

    /// <summary>
    /// レイアウト形式
    /// </summary>
    public enum AreaLayoutType
    {
        /// <summary>
        /// マトリクス
        /// </summary>
        Matrix,
        /// <summary>
        /// フリー
        /// </summary>
        Free,
    }

    /// <summary>
    /// クォリドール形式
    /// </summary>
    public enum AreaQuoridorType
    {
        /// <summary>
        /// 全面
        /// </summary>
        Full,
        /// <summary>
        /// 半面
        /// </summary>
        Half,
    }

    /// <summary>
    /// 圧縮タイプ
    /// </summary>
    public enum CompressType
    {
        /// <summary>
        /// H.264
        /// </summary>
        _264,
        /// <summary>
        /// H.265
        /// </summary>
        _265,
    }
}
