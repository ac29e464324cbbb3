/*
 * Holds the result of one logon CGI call to a camera encoder as plain get/set properties with no
 * validation. The values include the UID, delivery, multicast address, video and audio ports,
 * intervals, per-stream multi-auto and RTSP modes for four H.264 and four H.265 streams, the
 * ratio, the resolution and the logon result. The constructor and CameraDataClear set every field
 * to a fixed starting value, and Clone returns a memberwise copy. EncoderLogOnCgiSender reads
 * Result and ImageCaptureMode, and writes Result and Resolution.
 */
using System;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Camera4K2K
{
    /// <summary>
    /// ユニキャスト時のLogOn結果を管理する。
    /// </summary>
    public class LogOnInfo : ICloneable
    {
        #region Fields

        /// <summary>
        /// 4Kカメラのリソース確保用UID
        /// </summary>
        private string _uid;

        /// <summary>
        /// 画像圧縮タイプ
        /// </summary>
        private Delivery _delivery;

        /// <summary>
        /// マルチキャスト動作するアドレス
        /// </summary>
        private string _multicastAddress;

        /// <summary>
        /// 受信パケットのポート番号
        /// </summary>
        private int _udpPort;

        /// <summary>
        /// LogOn結果
        /// </summary>
        private LogOnResult _logOnResult;

        /// <summary>
        /// 音声受信パケット ポート番号
        /// </summary>
        private int _audioUdpPort;

        /// <summary>
        /// 音声ビットレート
        /// </summary>
        private int _audioBitrate;

        /// <summary>
        /// 音声モード
        /// </summary>
        private AudioMode _audioMode;

        /// <summary>
        /// インターバル
        /// </summary>
        private int _inInterval;

        /// <summary>
        /// アウトターバル
        /// </summary>
        private int _outInterval;

        /// <summary>
        /// アウトポート
        /// </summary>
        private int _outPort;

        /// <summary>
        /// SendCgi compares this to ImageCapture.ModeCrop after an Ok logon. A crop mode then
        /// requires four-stream mode, and any other mode forbids it.
        /// </summary>
        private ImageCapture _imageCaptureMode;

        /// <summary>
        /// There is one multi-auto setting per codec stream, numbered 1 to 4 for H.264 and H.265
        /// like the codec strings. All are None after clearing.
        /// </summary>
        private MultiAutoSetting _multiAutoSettingMode_H264_1;

        private MultiAutoSetting _multiAutoSettingMode_H264_2;

        private MultiAutoSetting _multiAutoSettingMode_H264_3;

        private MultiAutoSetting _multiAutoSettingMode_H264_4;

        private MultiAutoSetting _multiAutoSettingMode_H265_1;

        private MultiAutoSetting _multiAutoSettingMode_H265_2;

        private MultiAutoSetting _multiAutoSettingMode_H265_3;

        private MultiAutoSetting _multiAutoSettingMode_H265_4;

        /// <summary>
        /// 音声コーデック
        /// </summary>
        private AudioCodecType _audioCodec;

        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h264_1;

        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h264_2;

        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h264_3;
        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h264_4;

        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h265_1;

        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h265_2;

        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h265_3;
        /// <summary>
        /// rtspモード情報
        /// </summary>
        private int _rtspMode_h265_4;

        /// <summary>
        /// ストリーム毎の、4:3は300、16:9は400、8:4.5は800等の解像度情報を格納
        /// 論理値で持つと、4Kはエンコーダから来る情報が、ストリーム毎に違うため、管理出来ない。
        /// カメラ側Default解像度セット部で、MPU解像度を取得して、送信実施。
        /// </summary>
        private RatioType _ratio;

        /// <summary>
        /// This field holds -1 after clearing, which is not a ResolutionType value. SendCgi stores
        /// a width from ChangeJpegResolution only after an Ok JPEG logon.
        /// </summary>
        private int _resolution;

        #endregion

        #region Properties

        /// <summary>
        /// 4Kカメラのリソース確保用UID
        /// </summary>
        public string Uid
        {
            set { _uid = value; }
            get { return _uid; }
        }

        /// <summary>
        /// 画像圧縮タイプ
        /// </summary>
        public Delivery Delivery
        {
            get { return _delivery; }
            set { _delivery = value; }
        }

        /// <summary>
        /// マルチキャスト動作するアドレス
        /// </summary>
        public string MulticastAddress
        {
            get { return _multicastAddress; }
            set { _multicastAddress = value; }
        }

        /// <summary>
        /// 受信パケット ポート番号
        /// </summary>
        public int UdpPort
        {
            get { return _udpPort; }
            set { _udpPort = value; }
        }

        /// <summary>
        /// LogOn結果
        /// </summary>
        public LogOnResult Result
        {
            // The value is NG after clearing. SendCgi may overwrite it with Timeout on a
            // WebException, or with FourStreamModeError when the capture mode and four-stream mode
            // disagree.
            get { return _logOnResult; }
            set { _logOnResult = value; }
        }

        /// <summary>
        /// 音声受信パケット ポート番号
        /// </summary>
        public int AudioUdpPort
        {
            get { return _audioUdpPort; }
            set { _audioUdpPort = value; }
        }

        /// <summary>
        /// 音声ビットレート
        /// </summary>
        public int AudioBitrate
        {
            get { return _audioBitrate; }
            set { _audioBitrate = value; }
        }

        /// <summary>
        /// 音声モード
        /// </summary>
        public AudioMode AudioMode
        {
            get { return _audioMode; }
            set { _audioMode = value; }
        }

        /// <summary>
        /// インターバル
        /// </summary>
        public int InInterval
        {
            get { return _inInterval; }
            set { _inInterval = value; }
        }

        /// <summary>
        /// アウトターバル
        /// </summary>
        public int OutInterval
        {
            get { return _outInterval; }
            set { _outInterval = value; }
        }

        /// <summary>
        /// アウトポート
        /// </summary>
        public int OutPort
        {
            get { return _outPort; }
            set { _outPort = value; }
        }

        /// <summary>
        /// SendCgi reads this only when Result is Ok, to decide whether the four-stream check
        /// fails.
        /// </summary>
        public ImageCapture ImageCaptureMode
        {
            get { return _imageCaptureMode; }
            set { _imageCaptureMode = value; }
        }

        /// <summary>
        /// The eight MultiAutoSettingMode properties and the eight RtspMode properties are
        /// independent pass-through accessors. Setting one stream's value never touches another
        /// stream's value.
        /// </summary>
        public MultiAutoSetting MultiAutoSettingMode_H264_1
        {
            get { return(_multiAutoSettingMode_H264_1); }
            set { _multiAutoSettingMode_H264_1 = value; }
        }

        public MultiAutoSetting MultiAutoSettingMode_H264_2
        {
            get { return (_multiAutoSettingMode_H264_2); }
            set { _multiAutoSettingMode_H264_2 = value; }
        }

        public MultiAutoSetting MultiAutoSettingMode_H264_3
        {
            get { return (_multiAutoSettingMode_H264_3); }
            set { _multiAutoSettingMode_H264_3 = value; }
        }

        public MultiAutoSetting MultiAutoSettingMode_H264_4
        {
            get { return (_multiAutoSettingMode_H264_4); }
            set { _multiAutoSettingMode_H264_4 = value; }
        }

        public MultiAutoSetting MultiAutoSettingMode_H265_1
        {
            get { return (_multiAutoSettingMode_H265_1); }
            set { _multiAutoSettingMode_H265_1 = value; }
        }

        public MultiAutoSetting MultiAutoSettingMode_H265_2
        {
            get { return (_multiAutoSettingMode_H265_2); }
            set { _multiAutoSettingMode_H265_2 = value; }
        }

        public MultiAutoSetting MultiAutoSettingMode_H265_3
        {
            get { return (_multiAutoSettingMode_H265_3); }
            set { _multiAutoSettingMode_H265_3 = value; }
        }

        public MultiAutoSetting MultiAutoSettingMode_H265_4
        {
            get { return (_multiAutoSettingMode_H265_4); }
            set { _multiAutoSettingMode_H265_4 = value; }
        }

        /// <summary>
        /// 音声コーデック
        /// </summary>
        public AudioCodecType AudioCodec
        {
            get { return _audioCodec; }
            set { _audioCodec = value; }
        }

        /// <summary>
        /// rtspモード情報
        /// </summary>
        public int RtspMode_h264_1
        {
            get { return _rtspMode_h264_1; }
            set { _rtspMode_h264_1 = value; }
        }

        public int RtspMode_h264_2
        {
            get { return _rtspMode_h264_2; }
            set { _rtspMode_h264_2 = value; }
        }

        public int RtspMode_h264_3
        {
            get { return _rtspMode_h264_3; }
            set { _rtspMode_h264_3 = value; }
        }

        public int RtspMode_h264_4
        {
            get { return _rtspMode_h264_4; }
            set { _rtspMode_h264_4 = value; }
        }

        public int RtspMode_h265_1
        {
            get { return _rtspMode_h265_1; }
            set { _rtspMode_h265_1 = value; }
        }

        public int RtspMode_h265_2
        {
            get { return _rtspMode_h265_2; }
            set { _rtspMode_h265_2 = value; }
        }

        public int RtspMode_h265_3
        {
            get { return _rtspMode_h265_3; }
            set { _rtspMode_h265_3 = value; }
        }

        public int RtspMode_h265_4
        {
            get { return _rtspMode_h265_4; }
            set { _rtspMode_h265_4 = value; }
        }

        /// <summary>
        /// Ratio starts as four_three after clearing and is otherwise only stored and returned
        /// here.
        /// </summary>
        public RatioType Ratio
        {
            get { return _ratio; }
            set { _ratio = value; }
        }
        /// <summary>
        /// Resolution is an int rather than a ResolutionType, so it can hold -1 as well as widths
        /// such as 1280 cast from the enum.
        /// </summary>
        public int Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }
        #endregion

        #region Method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LogOnInfo()
        {
	        // The constructor routes through CameraDataClear, so a new instance and a cleared one
	        // start from the same values. Among these is Result NG, which SendCgi relies on when
	        // no call completes.
	        CameraDataClear();
        }

        /// <summary>
        /// クローン作成
        /// </summary>
        /// <returns>シャローコピー</returns>
        public object Clone()
        {
            // MemberwiseClone copies every field's value. Reference-type fields end up shared
            // between the copies, but the strings here are immutable, so setting Uid on the clone
            // replaces its own reference and leaves the original unchanged.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// オブジェクトのクリア
        /// </summary>
		public void CameraDataClear()
		{
			// CameraDataClear resets every field, so an existing instance can be reused. The
			// starting values are empty strings, zero ports, intervals and RTSP modes, None for
			// the capture, multi-auto and codec fields, DualJpeg delivery, AUTO audio mode, the
			// four_three ratio and a resolution of -1.
			_uid = string.Empty;
			_delivery = Delivery.DualJpeg;
			_multicastAddress = string.Empty;
			_udpPort = 0;
			// Starting at NG rather than Ok means an object that no CGI response replaced can
			// never pass SendCgi's Ok checks.
			_logOnResult = LogOnResult.NG;
			_imageCaptureMode = ImageCapture.None;
            _multiAutoSettingMode_H264_1 = MultiAutoSetting.None;
            _multiAutoSettingMode_H264_2 = MultiAutoSetting.None;
            _multiAutoSettingMode_H264_3 = MultiAutoSetting.None;
            _multiAutoSettingMode_H264_4 = MultiAutoSetting.None;
            _multiAutoSettingMode_H265_1 = MultiAutoSetting.None;
            _multiAutoSettingMode_H265_2 = MultiAutoSetting.None;
            _multiAutoSettingMode_H265_3 = MultiAutoSetting.None;
            _multiAutoSettingMode_H265_4 = MultiAutoSetting.None;
            _rtspMode_h264_1 = 0;
            _rtspMode_h264_2 = 0;
            _rtspMode_h264_3 = 0;
            _rtspMode_h264_4 = 0;
            _rtspMode_h265_1 = 0;
            _rtspMode_h265_2 = 0;
            _rtspMode_h265_3 = 0;
            _rtspMode_h265_4 = 0;
            _ratio = RatioType.four_three;
			// -1 lies outside the positive ResolutionType widths, so it can be told apart from any
			// width ChangeJpegResolution returns.
			_resolution = -1;
			_audioUdpPort = 0;
			_audioBitrate = 0;
			_audioMode = AudioMode.AUTO;
			_inInterval = 0;
			_outInterval = 0;
			_outPort = 0;
            _audioCodec = AudioCodecType.None;
		}
        
		#endregion

        /// <summary>
        /// 解像度の値です。数値を追加する場合は、末尾に付けてください。
        /// </summary>
        public enum ResolutionType
        {
            /// <summary>
            /// Each member's value equals the number in its name, so the int cast used in
            /// ChangeJpegResolution gives the width directly. For example, r2048 becomes 2048,
            /// which is then stored in Resolution.
            /// </summary>
            r320 = 320,
            r640 = 640,
            r800 = 800,
            r1280 = 1280,
            r1600 = 1600,
            r1920 = 1920,
            r2048 = 2048,
            r2560 = 2560,
            r3840 = 3840,
            r4000 = 4000
        }
    }
}
