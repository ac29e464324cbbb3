/*
 * Requests a logon from a camera encoder through a getuid CGI over HTTP and returns the response
 * as a LogOnInfo. SendCgi chooses the CGI name and codec value from the image format. JPEG makes
 * one call. H.264 and H.265 first build a dictionary that maps codec strings to stream types,
 * chosen from the send mode, screen count, layout and quoridor type. CallCgi then works through
 * that dictionary until the camera gives an answer other than a stream type mismatch. CheckRetry
 * adds a retry suffix to the CGI name, CreateStreamTypeDic builds a one-entry list for a fixed
 * stream, and ChangeJpegResolution sets the resolution after a successful JPEG logon. A
 * WebException turns into a Timeout result, while argument errors are thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Camera4K2K
{
    /// <summary>
    /// logOnCGI呼び出しクラス
    /// </summary>
    public static class EncoderLogOnCgiSender
    {
        /// <summary>
        /// H264 1ストリーム目の文字列
        /// </summary>
        const string VCODEC_H264_1 = "h264";
        /// <summary>
        /// H264 2ストリーム目の文字列
        /// </summary>
        const string VCODEC_H264_2 = "h264_2";
        /// <summary>
        /// H264 3ストリーム目の文字
        /// </summary>
        const string VCODEC_H264_3 = "h264_3";
        /// <summary>
        /// H264 4ストリーム目の文字
        /// </summary>
        const string VCODEC_H264_4 = "h264_4";
        /// <summary>
        /// H.265 1ストリーム目の文字列
        /// </summary>
        const string VCODEC_H265_1 = "h265";
        /// <summary>
        /// H.265 2ストリーム目の文字列
        /// </summary>
        const string VCODEC_H265_2 = "h265_2";
        /// <summary>
        /// H.265 3ストリーム目の文字
        /// </summary>
        const string VCODEC_H265_3 = "h265_3";
        /// <summary>
        /// H.265 4ストリーム目の文字
        /// </summary>
        const string VCODEC_H265_4 = "h265_4";
        /// <summary>
        /// JPEGの文字列
        /// </summary>
        const string VCODEC_JPEG = "jpeg";

        /// <summary>
        /// 再送時のCGI名
        /// </summary>
        const string RETRY_CGI_NAME = "_Retry";

        /// <summary>
        /// MPEG/JPEG時のCGI名
        /// </summary>
        const string CGI_NAME_MPEG_OR_JPEG = "Camera4K2KMpegJpeg_Getuid_Cgi";
        /// <summary>
        /// MPEGH.264時のCGI名
        /// </summary>
        const string CGI_NAME_MPEG_OR_H264 = "Camera4K2KMpegH264_Getuid_Cgi";

        /// <summary>
        /// 再送状態
        /// </summary>
        public enum RetryState
        {
            /// <summary>
            /// 再送中
            /// </summary>
            DuringRetry,
            /// <summary>
            /// 再送してない
            /// </summary>
            NotRetry
        }


        #region Methods
        /// <summary>
        /// LogOnCGIを実行し返却値を返す。
        /// </summary>
        /// <param name="retry">再送フラグ </param>
        /// <param name="hostName">ホスト名</param>
        /// <param name="httpPort">ポート番号</param>
        /// <param name="userName">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="cameraImageFormat">データ表示形式</param>
        /// <param name="cameraResolution">解像度</param>
        /// <param name="streamType">ストリームタイプ(1.2)</param>
        /// <param name="encoderChannel">logOnCgi用エンコーダチャンネル</param>
        /// <param name="proxyName">プロキシサーバー名</param>
        /// <param name="proxyPort">プロキシポート</param>
        /// <param name="proxySetting">プロキシ設定</param>
        /// <param name="fourStreamMode"> 4Stream 送信 </param>
        /// <param name="screenNumber"> 同時再生台数 </param>
        /// <param name="dispCatalogName"> 表示するカタログ名 </param>
        /// <param name="version"> バージョン情報(カメモードの上位ビット) </param>
        /// <param name="encoderInfo"> エンコーダ情報 </param>
        /// <param name="layout">レイアウト</param>
        /// <param name="ssl">SSLの利用有無</param>
        /// <param name="quoridorType"> クォリドール形式 </param>
        /// <param name="authentication">認証方式</param>
        /// <param name="activexStreamType">activexストリームタイプ</param>
        /// <returns>Camera4K2KのLogOnCGI返却値を返す</returns>
        public static LogOnInfo SendCgi(RetryState retry, string hostName, int httpPort, string userName, SecureString password,
            int cameraImageFormat, ResolutionType cameraResolution, int streamType, int encoderChannel, string proxyName,
            int proxyPort, bool proxySetting, int fourStreamMode, int screenNumber, string dispCatalogName, string version,
            EncoderChInfo encoderInfo, AreaLayoutType layout, bool ssl, AreaQuoridorType quoridorType, HttpConnection.AuthenticationType authentication,
            int activexStreamType)
        {
            // ログ出力
            APLog.Print("Camera4K2K", APLog.LogLevel.DEBUG, "EncoderLogOnCgiSender.SendCgi()");

            // The LogOnInfo constructor sets Result to NG, so if no CGI call completes, NG is what
            // the four-stream check sees and what is returned. Each successful CGI call replaces
            // this instance with the returned object rather than filling it in, so fields set here
            // do not survive a call.
            LogOnInfo encoderLogOnInfo = new LogOnInfo();
            // Only the JPEG branch uses this variable. The H.264 and H.265 paths build their CGI
            // name inside CallCgi.
            string cgiName = string.Empty;
            // This suffix starts empty and is appended to every codec value sent, JPEG, H.264 and
            // H.265 alike. When it stays empty, the codec strings go out unchanged, such as
            // "h264_2".
            string channel = string.Empty;

            // The test holds only when fourStreamMode is 1 and BaseStreamType is 2, because 2 - 1
            // == 1. For example, with encoderChannel 3 the suffix is "&ch=3". The JPEG value then
            // becomes "jpeg&ch=3" and an H.264 value becomes "h264_2&ch=3".
            if (fourStreamMode == 1 && (encoderInfo.BaseStreamType - 1) == 1)
            {
                channel = "&ch=" + encoderChannel.ToString();
            }

            // Only WebException is caught below. ArgumentException for an unknown image format,
            // screen count or stream type, and any other exception type, leaves this method and
            // reaches the caller, with no Timeout mapping.
            try
            {
                //ヘッダー情報を作成
                HttpConnection connection = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication);

                // cameraImageFormat selects the codec family: 1 is JPEG, 3 is H.264 and 5 is
                // H.265. Any other value, for example 2 or 4, throws
                // ArgumentException("cameraImageFormat") before any CGI call is made through
                // CgiSender.
                switch (cameraImageFormat)
                {
                    // JPEG uses its own CGI name and makes one call with the value "jpeg" plus the
                    // channel suffix. It has no fallback over stream types, so whatever result
                    // comes back is the one checked below.
                    case 1: // JPEG
                        // CGIリトライか
                        cgiName = CheckRetry(CGI_NAME_MPEG_OR_JPEG, retry);
                        // CallCgiの値を代入
                        encoderLogOnInfo = (LogOnInfo)CgiSender.Instance.CallCgi(connection, cgiName, VCODEC_JPEG + channel, CgiSender.GetRandomValue);
                        // 正常処理
                        if (encoderLogOnInfo.Result == LogOnResult.Ok)
                        {
                            // MPU VCODEC状態取得結果により、解像度変更（MPUは両ストリーム解像度が揃っているため、デフォルト解像度をセット）
                            encoderLogOnInfo.Resolution = ChangeJpegResolution(cameraResolution, screenNumber, encoderLogOnInfo.ImageCaptureMode, dispCatalogName, version, layout, quoridorType);
                        }
                        // The resolution is written only on an Ok result. The four-stream check
                        // further down can still turn that Ok into FourStreamModeError without
                        // undoing the resolution.
                        break;

                    // The H.264 branch works in two steps. First it builds dicComb, the ordered
                    // list of codec values to try. Then it decides whether to send a single
                    // ActiveX-chosen stream, an ordered stream with dicComb as the fallback, or
                    // dicComb directly.
                    case 3: // H.264
                        // Each key is a codec string sent in the CGI request, and each value is
                        // the stream type that CallCgi records in encoderInfo.StreamType when it
                        // tries that key.
                        var dicComb = new Dictionary<string, int>();

                        // 送出モードがDualHi1の場合
                        if (encoderInfo.BaseStreamType == 1)
                        {
                            // With BaseStreamType 1, the list depends on how many screens play at
                            // once. Entries are added from the highest stream number down, so 9
                            // screens give h264_3, h264_2, h264_1, and CallCgi tries them in that
                            // order. A count not listed below, for example 8 or 11, throws
                            // ArgumentException("screenNumber").
                            switch (screenNumber)
                            {
                                case 1:
                                case 2:
                                    dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case 3:
                                    // For 3 screens, either a Full quoridor type or a Matrix
                                    // layout uses stream 1 alone. Every other combination tries
                                    // streams 3, 2 and 1 in that order.
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            if (layout == AreaLayoutType.Matrix)
                                            {
                                                dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            else
                                            {
                                                dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                                dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                                dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            break;
                                    }
                                    break;
                                // For 4 screens, the list is stream 2 and then stream 1, whatever
                                // the layout or quoridor type.
                                case 4:
                                    dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case 9:
                                case 12:
                                case 16:
                                case 25:
                                    dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                    dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                // For 36, 49 and 64 screens, the first entry is stream 3 when
                                // IsCamera4kStdCommon accepts dispCatalogName, and stream 4
                                // otherwise. Streams 2 and 1 follow in both cases, so the list
                                // always has three entries.
                                case 36:
                                case 49:
                                case 64:
                                    if (Camera4kStdCommon.IsCamera4kStdCommon(dispCatalogName))
                                    {
                                        dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                    }
                                    else
                                    {
                                        dicComb.Add(VCODEC_H264_4, (int)Camera4K2KEquipment.StreamType.st_4);
                                    }
                                    dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                // For 5 screens, a Full quoridor type uses stream 1 alone. Any
                                // other quoridor type tries streams 3, 2 and 1, and the layout is
                                // not consulted.
                                case 5:
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                            dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                            dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                    }
                                    break;
                                // For 6 screens, a Full quoridor type tries stream 2 and then
                                // stream 1. This differs from 3, 5 and 7 screens, where Full gives
                                // stream 1 alone. Any other quoridor type tries streams 3, 2 and
                                // 1.
                                case 6:
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                            dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                            dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                            dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                    }
                                    break;
                                // For 7 screens, a Full quoridor type gives stream 1 alone.
                                // Otherwise a Matrix layout tries streams 2 and 1, and any other
                                // layout tries streams 3, 2 and 1.
                                case 7:
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            if (layout == AreaLayoutType.Matrix)
                                            {
                                                dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                                dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            else
                                            {
                                                dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                                dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                                dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            break;
                                    }
                                    break;
                                // For 10 and 13 screens, the quoridor type is ignored. A Matrix
                                // layout tries streams 2 and 1, and every other layout tries
                                // streams 3, 2 and 1.
                                case 10:
                                case 13:
                                    if (layout == AreaLayoutType.Matrix)
                                    {
                                        dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                        dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    }
                                    else
                                    {
                                        dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                        dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                        dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    }
                                    break;
                                // This throw runs before any H.264 CGI call. encoderLogOnInfo is
                                // therefore still the fresh instance, but the exception escapes
                                // instead of being returned.
                                default:
                                    throw new ArgumentException("screenNumber");
                            }
                        }
                        else
                        {
                            // In any other send mode, the list holds only the stream named by
                            // BaseStreamType, so no fallback over streams can happen. A value
                            // outside st_1 to st_4 throws ArgumentException("streamType").
                            switch (encoderInfo.BaseStreamType)
                            {
                                case (int)Camera4K2KEquipment.StreamType.st_1:
                                    dicComb.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case (int)Camera4K2KEquipment.StreamType.st_2:
                                    dicComb.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    break;
                                case (int)Camera4K2KEquipment.StreamType.st_3:
                                    dicComb.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                    break;
                                case (int)Camera4K2KEquipment.StreamType.st_4:
                                    dicComb.Add(VCODEC_H264_4, (int)Camera4K2KEquipment.StreamType.st_4);
                                    break;
                                default:
                                    throw new ArgumentException("streamType");
                            }
                        }

                        // Any activexStreamType other than st_auto overrides everything built
                        // above. dicComb is replaced by a one-entry list, so only that stream is
                        // requested, and a mismatch answer stays as the result. For example, st_2
                        // sends only "h264_2" plus the channel suffix.
                        if (activexStreamType != (int)Camera4K2KEquipment.StreamType.st_auto)
                        {
                            // ActiveXの場合、指定されたストリームタイプの通信を行う
                            dicComb = CreateStreamTypeDic(CompressType._264, activexStreamType);
                            // encoderLogOnInfo and encoderInfo are passed by ref, so the response
                            // and the stream type of the attempt made inside CallCgi are visible
                            // to the checks that follow.
                            CallCgi(connection, dicComb, channel, retry, ref encoderLogOnInfo, ref encoderInfo);
                        }
                        else
                        {
                            // ポート情報が'Auto'以外の場合、オーダーされているストリームタイプの通信を最初に行う
                            var dicComb2 = new Dictionary<string, int>();
                            // The stream ordered in encoderInfo.StreamType is tried first only
                            // when it is not st_auto and BaseStreamType is not st_1.
                            // CreateStreamTypeDic throws ArgumentException if StreamType is
                            // outside st_1 to st_4.
                            if (encoderInfo.StreamType != (int)Camera4K2KEquipment.StreamType.st_auto && encoderInfo.BaseStreamType != (int)Camera4K2KEquipment.StreamType.st_1)
                            {
                                dicComb2 = CreateStreamTypeDic(CompressType._264, encoderInfo.StreamType);
                                // CreateStreamTypeDic either returns one entry for _264 or throws,
                                // so Count is positive whenever it was called. dicComb2 is empty
                                // only when the test above skipped the ordered attempt.
                                if (dicComb2.Count > 0)
                                {
                                    CallCgi(connection, dicComb2, channel, retry, ref encoderLogOnInfo, ref encoderInfo);
                                }
                            }
                            // 送出エラー、またはオーダーされているストリームタイプが存在しなかった場合は、送出モードに沿ったストリームタイプの通信を行う
                            if (encoderLogOnInfo.Result == LogOnResult.StreamTypeMismatchError || dicComb2.Count == 0)
                            {
                                // The mode-based list is sent when the ordered stream was skipped
                                // (dicComb2 empty) or when it answered StreamTypeMismatchError.
                                // Any other answer from the ordered attempt, Ok or a failure, is
                                // kept. For example, with StreamType st_2 and dicComb holding only
                                // h264_3, h264_2 is sent first, and h264_3 is sent only if that
                                // answer is a mismatch.
                                CallCgi(connection, dicComb, channel, retry, ref encoderLogOnInfo, ref encoderInfo);
                            }
                        }

                        break;
                    // H.265 follows the H.264 logic case for case, using h265 codec values and
                    // CompressType._265. The two branches are separate copies, so a change to the
                    // stream choice in one leaves the other as it was.
                    case 5: // H.265
                        var dicCombH265 = new Dictionary<string, int>();

                        // 送出モードがDualHi1の場合
                        if (encoderInfo.BaseStreamType == 1)
                        {
                            switch (screenNumber)
                            {
                                case 1:
                                case 2:
                                    dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case 3:
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            if (layout == AreaLayoutType.Matrix)
                                            {
                                                dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            else
                                            {
                                                dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                                dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                                dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            break;
                                    }
                                    break;
                                case 4:
                                    dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case 9:
                                case 12:
                                case 16:
                                case 25:
                                    dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                    dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case 36:
                                case 49:
                                case 64:
                                    if (Camera4kStdCommon.IsCamera4kStdCommon(dispCatalogName))
                                    {
                                        dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                    }
                                    else
                                    {
                                        dicCombH265.Add(VCODEC_H265_4, (int)Camera4K2KEquipment.StreamType.st_4);
                                    }
                                    dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case 5:
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                            dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                            dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                    }
                                    break;
                                case 6:
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                            dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                            dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                            dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                    }
                                    break;
                                case 7:
                                    switch (quoridorType)
                                    {
                                        case AreaQuoridorType.Full:
                                            dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            break;
                                        default:
                                            if (layout == AreaLayoutType.Matrix)
                                            {
                                                dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                                dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            else
                                            {
                                                dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                                dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                                dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                            }
                                            break;
                                    }
                                    break;
                                case 10:
                                case 13:
                                    if (layout == AreaLayoutType.Matrix)
                                    {
                                        dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                        dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    }
                                    else
                                    {
                                        dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                        dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                        dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    }
                                    break;
                                default:
                                    throw new ArgumentException("screenNumber");
                            }
                        }
                        else
                        {
                            switch (encoderInfo.BaseStreamType)
                            {
                                case (int)Camera4K2KEquipment.StreamType.st_1:
                                    dicCombH265.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                                    break;
                                case (int)Camera4K2KEquipment.StreamType.st_2:
                                    dicCombH265.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                                    break;
                                case (int)Camera4K2KEquipment.StreamType.st_3:
                                    dicCombH265.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                                    break;
                                case (int)Camera4K2KEquipment.StreamType.st_4:
                                    dicCombH265.Add(VCODEC_H265_4, (int)Camera4K2KEquipment.StreamType.st_4);
                                    break;
                                default:
                                    throw new ArgumentException("streamType");
                            }
                        }

                        // As with H.264, a fixed ActiveX stream replaces the built list with a
                        // single h265 entry, and no fallback is attempted.
                        if (activexStreamType != (int)Camera4K2KEquipment.StreamType.st_auto)
                        {
                            // ActiveXの場合、指定されたストリームタイプの通信を行う
                            dicCombH265 = CreateStreamTypeDic(CompressType._265, activexStreamType);
                            CallCgi(connection, dicCombH265, channel, retry, ref encoderLogOnInfo, ref encoderInfo);
                        }
                        else
                        {
                            // ポート情報が'Auto'以外の場合、オーダーされているストリームタイプの通信を最初に行う
                            var dicComb2 = new Dictionary<string, int>();
                            // This has the same preconditions as the H.264 branch: an ordered
                            // StreamType other than st_auto and a BaseStreamType other than st_1.
                            if (encoderInfo.StreamType != (int)Camera4K2KEquipment.StreamType.st_auto && encoderInfo.BaseStreamType != (int)Camera4K2KEquipment.StreamType.st_1)
                            {
                                dicComb2 = CreateStreamTypeDic(CompressType._265, encoderInfo.StreamType);
                                if (dicComb2.Count > 0)
                                {
                                    CallCgi(connection, dicComb2, channel, retry, ref encoderLogOnInfo, ref encoderInfo);
                                }
                            }
                            // 送出エラー、またはオーダーされているストリームタイプが存在しなかった場合は、送出モードに沿ったストリームタイプの通信を行う
                            if (encoderLogOnInfo.Result == LogOnResult.StreamTypeMismatchError || dicComb2.Count == 0)
                            {
                                // The CGI name used here is still the H.264 one. CallCgi builds it
                                // from CGI_NAME_MPEG_OR_H264 for both codec families, and only the
                                // codec value tells the camera that H.265 is requested.
                                CallCgi(connection, dicCombH265, channel, retry, ref encoderLogOnInfo, ref encoderInfo);
                            }
                        }

                        break;
                    default:
                        // No CGI call has been made yet when this throws, and the exception is not
                        // caught here.
                        throw new ArgumentException("cameraImageFormat");
                }

                // The four-stream check runs only on an Ok result and can turn it into
                // FourStreamModeError. A crop capture mode requires fourStreamMode 1, and any
                // other capture mode requires fourStreamMode to be anything but 1. For example,
                // fourStreamMode 1 with a response whose ImageCaptureMode is not ModeCrop gives
                // FourStreamModeError.
                if (encoderLogOnInfo.Result == LogOnResult.Ok)
                {
                    if (encoderLogOnInfo.ImageCaptureMode == ImageCapture.ModeCrop) // クロップの場合
                    {
                        if (fourStreamMode != 1)
                        {
                            encoderLogOnInfo.Result = LogOnResult.FourStreamModeError;
                        }
                    }
                    else
                    {
                        // シングルストリーム時に、4Streamモードで取得できた場合、エラーとする
                        if (fourStreamMode == 1)
                        {
                            encoderLogOnInfo.Result = LogOnResult.FourStreamModeError;
                        }
                    }
                }

                return (encoderLogOnInfo);
            }
            // HTTP通信時にタイムアウトが発生した場合
            catch (WebException webEx)
            {
                // The message is logged, and Timeout is set on whatever encoderLogOnInfo holds at
                // this point. That is the fresh instance if no call returned, or the response of
                // the last call that did return before the exception.
                APLog.Print("Camera4K2K", APLog.LogLevel.DEBUG, "EncoderLogOnCgiSender.SendCgi() ★WebException ex=" + webEx.Message);
                encoderLogOnInfo.Result = LogOnResult.Timeout;
                return (encoderLogOnInfo);
            }
        }

        /// <summary>
        /// CGIがリトライかどうかを判定する
        /// </summary>
        /// <param name="cgiName">CGI名</param>
        /// <param name="retry">CGIリトライフラグ</param>
        /// <returns>リトライCGI名</returns>
        private static string CheckRetry(string cgiName, RetryState retry)
        {
            // CheckRetry leaves the name unchanged for NotRetry. For DuringRetry it appends
            // RETRY_CGI_NAME, so "Camera4K2KMpegH264_Getuid_Cgi" becomes
            // "Camera4K2KMpegH264_Getuid_Cgi_Retry".
            string cgiNameCheckRetry = cgiName;
            if (retry.Equals(RetryState.DuringRetry))
            {
                cgiNameCheckRetry += RETRY_CGI_NAME;
            }

            return (cgiNameCheckRetry);
        }

        /// <summary>
        /// MPUから取得した情報 から、Camera4K2Kのデフォルトの解像度を、さらに変更する。
        /// </summary>
        /// <param name="cameraResolution">現在選択している解像度</param>
        /// <param name="screenNumber">同時再生する台数</param>
        /// <param name="imageCaptureMode">MPU取得情報、イメージキャプチャーモード</param>
        /// <param name="dispCatalogName"> DISP情報 </param>
        /// <param name="version"> カメモードの上位ビット </param>
        /// <param name="layout"> レイアウト情報</param>
        /// <param name="quoridorType"> クォリドール形式 </param>
        /// <returns>JPEGモードの場合の解像度</returns>
        private static int ChangeJpegResolution(ResolutionType cameraResolution, int screenNumber, ImageCapture imageCaptureMode, string dispCatalogName, string version, AreaLayoutType layout, AreaQuoridorType quoridorType)
        {
            // 解像度変数
            int defaultResolution;

            // The selected camera resolution is mapped to a width from LogOnInfo.ResolutionType
            // and returned as an int. Only r320_480_2CH also looks at screen count, layout and
            // quoridor type. Every other case depends on cameraResolution alone.
            switch (cameraResolution)
            {
                case ResolutionType.r320_480_2CH:
                    // For r320_480_2CH, the screen counts 9, 16, 25, 36, 49 and 64 always give
                    // 320. Every other count is decided in the default branch below.
                    switch (screenNumber)
                    {
                        case 9:
                        case 16:
                        case 25:
                        case 36:
                        case 49:
                        case 64:
                            defaultResolution = (int)LogOnInfo.ResolutionType.r320;
                            break;
                        default:
                            // 1 to 4 screens give 640 whatever the layout or quoridor type.
                            if (screenNumber == 1 || screenNumber == 2 || screenNumber == 3 || screenNumber == 4)
                            {
                                defaultResolution = (int)LogOnInfo.ResolutionType.r640;
                            }
                            else if (screenNumber == 6)
                            {
                                // 2レイアウト時は Stream.1/2 のみのため、解像度は 640
                                if (layout != AreaLayoutType.Free)
                                {
                                    defaultResolution = (int)LogOnInfo.ResolutionType.r640;
                                }
                                else // 3レイアウト時は 全分割のみになるため、クォリドール設定によって以下の通り解像度を変える
                                {
                                    // For 6 screens in a Free layout, a Half quoridor type gives
                                    // 320 and any other quoridor type gives 640. Layouts other
                                    // than Free give 640.
                                    if (quoridorType == AreaQuoridorType.Half)
                                    {
                                        defaultResolution = (int)LogOnInfo.ResolutionType.r320;
                                    }
                                    else
                                    {
                                        defaultResolution = (int)LogOnInfo.ResolutionType.r640;
                                    }
                                }
                            }
                            else
                            {
                                // This covers the remaining counts, such as 5, 7, 10, 12 and 13.
                                // The condition reduces to layout == Matrix, so a Matrix layout
                                // gives 640 and any other layout gives 320. For example, 12
                                // screens in a Free layout give 320.
                                if (layout != AreaLayoutType.Free && layout == AreaLayoutType.Matrix)
                                {
                                    defaultResolution = (int)LogOnInfo.ResolutionType.r640;
                                }
                                else
                                {
                                    defaultResolution = (int)LogOnInfo.ResolutionType.r320;
                                }
                            }
                            break;
                    }
                    break;
                // Each group of camera resolutions maps to one width, and that width need not
                // match the numbers in the enum name. For example, r1280_720_3CH gives 2048 and
                // r1600_1200_1CH_16_10 gives 800.
                case ResolutionType.r1280_720_3CH:
                case ResolutionType.r800_450_3CH_FHD_PLUS:
                case ResolutionType.r800_450_3CH_FISHEYE:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r2048;
                    break;
                case ResolutionType.r640_480_2CH:
                case ResolutionType.r640_360_2CH_FHD:
                case ResolutionType.r640_360_2CH_FISHEYE:
                case ResolutionType.r960_600_3CHFULL_16_10:
                case ResolutionType.r1280_720_2CH:
                case ResolutionType.r1280_720_2CH_16_10:
                case ResolutionType.r1280_720_2CH_FISHEYE:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r1280;
                    break;
                case ResolutionType.r1600_1200_1CH_16_10:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r800;
                    break;
                case ResolutionType.r640_480_3CH:
                case ResolutionType.r640_360_3CH_FHD:
                case ResolutionType.r640_400_3CH_WXGA:
                case ResolutionType.r640_480_4CH:
                case ResolutionType.r640_360_4CH_FHD:
                case ResolutionType.r640_400_4CH_WXGA:
                case ResolutionType.r960_600_3CH_16_10:
                case ResolutionType.r960_600_4CH_16_10:
                case ResolutionType.r640_380_3CH_FISHEYE:
                case ResolutionType.r640_360_3CH_FISHEYE:
                case ResolutionType.r640_380_4CH_FISHEYE:
                case ResolutionType.r640_360_4CH_FISHEYE:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r640;
                    break;
                case ResolutionType.r320_240_3CH:
                case ResolutionType.r320_180_3CH_FHD:
                case ResolutionType.r320_200_3CH_WXGA:
                case ResolutionType.r320_240_4CH:
                case ResolutionType.r320_180_4CH_FHD:
                case ResolutionType.r320_200_4CH_WXGA:
                case ResolutionType.r320_190_3CH_FISHEYE:
                case ResolutionType.r320_180_3CH_FISHEYE:
                case ResolutionType.r320_190_4CH_FISHEYE:
                case ResolutionType.r320_180_4CH_FISHEYE:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r320;
                    break;
                case ResolutionType.r1920_1200_2CH_16_10:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r1920;
                    break;
                case ResolutionType.r1600_1200_4_3:
					defaultResolution = (int)LogOnInfo.ResolutionType.r1600;
					break;
                case ResolutionType.r2560_640_3CH_4x1:
                case ResolutionType.r2560_640_3CH_4x1_FHD:
                case ResolutionType.r2560_640_3CH_4x1_WXGA:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r2560;
                    break;
                case ResolutionType.r3840_960_3CH_4x1:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r3840;
                    break;
                case ResolutionType.r4000_1200_4CH_3_3x1:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r4000;
                    break;
                // Any ResolutionType not listed above falls back to 640 instead of throwing, so a
                // new resolution added elsewhere still gets a value here.
                default:
                    defaultResolution = (int)LogOnInfo.ResolutionType.r640;
                    break;
            }

            // The chosen width is logged at DEBUG level before it is returned.
            APLog.Print("Camera4K2K", APLog.LogLevel.DEBUG, "Camera4K2K Resolution=" + defaultResolution);

            return (defaultResolution);
        }
        #endregion

        /// <summary>
        /// CGI Call
        /// </summary>
        /// <param name="conn"> httpコネクション</param>
        /// <param name="dicComb"> セットするCGIのディレクトリ </param>
        /// <param name="ch"> ch情報</param>
        /// <param name="retry"> リトライ </param>
        /// <param name="logOnInfo"> logonCGI各種レスポンスボディ </param>
        /// <param name="encoderInfo"> エンコーダ情報 </param>
        private static void CallCgi(HttpConnection conn, Dictionary<string, int> dicComb, string ch, RetryState retry, ref LogOnInfo logOnInfo, ref EncoderChInfo encoderInfo)
        {
            // CallCgi sends one getuid call per entry, in the dictionary's enumeration order. For
            // a Dictionary that is only added to, this is the Add order. It stops at the first
            // answer that is not StreamTypeMismatchError. If every answer is a mismatch, logOnInfo
            // keeps the last mismatch and StreamType holds the last entry's stream. An empty
            // dictionary leaves both untouched.
            foreach (var kp in dicComb)
            {
                // The name is rebuilt on every pass but does not change within a loop. The H.264
                // CGI name is used with the retry suffix added for DuringRetry.
                var cgiName = CheckRetry(CGI_NAME_MPEG_OR_H264, retry);
                // The key plus the channel suffix is the codec value. For example, the key
                // "h264_3" with channel "&ch=2" sends "h264_3&ch=2". Each answer replaces the
                // caller's LogOnInfo through ref.
                logOnInfo = (LogOnInfo)CgiSender.Instance.CallCgi(conn, cgiName, kp.Key + ch, CgiSender.GetRandomValue);
                // The stream type is recorded only after the call returns. If CallCgi throws, the
                // failed attempt's stream type is not stored, and StreamType keeps the value from
                // the previous attempt.
                encoderInfo.StreamType = kp.Value;
                if (logOnInfo.Result != LogOnResult.StreamTypeMismatchError)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// コントロールサーバ管理画面で指定した送信ストリームタイプ情報から、URLのストリームタイプの切り替え対象情報を作成
        /// </summary>
        /// <param name="compressType"> 圧縮タイプｓ </param>
        /// <param name="streamType"> ストリームタイプ </param>
        /// <returns> logonCGI URL内のストリンムタイプリスト </returns>
        private static Dictionary<string, int> CreateStreamTypeDic(CompressType compressType, int streamType)
        {
            // CreateStreamTypeDic returns a one-entry dictionary that maps the codec value for a
            // stream to that stream, for example (_264, st_3) gives {"h264_3": st_3}. A
            // compressType other than _264 or _265 returns an empty dictionary.
            var ret = new Dictionary<string, int>();

            switch (compressType)
            {
                case CompressType._265:
                    switch (streamType)
                    {
                        case (int)Camera4K2KEquipment.StreamType.st_1:
                            ret.Add(VCODEC_H265_1, (int)Camera4K2KEquipment.StreamType.st_1);
                            break;

                        case (int)Camera4K2KEquipment.StreamType.st_2:
                            ret.Add(VCODEC_H265_2, (int)Camera4K2KEquipment.StreamType.st_2);
                            break;

                        case (int)Camera4K2KEquipment.StreamType.st_3:
                            ret.Add(VCODEC_H265_3, (int)Camera4K2KEquipment.StreamType.st_3);
                            break;
                        case (int)Camera4K2KEquipment.StreamType.st_4:
                            ret.Add(VCODEC_H265_4, (int)Camera4K2KEquipment.StreamType.st_4);
                            break;
                        default:
                            // An unknown stream type throws rather than returning an empty
                            // dictionary. SendCgi does not catch this exception, so it reaches the
                            // caller.
                            throw new ArgumentException("h265 activexStreamType");
                    }
                    break;
                case CompressType._264:
                    switch (streamType)
                    {
                        case (int)Camera4K2KEquipment.StreamType.st_1:
                            ret.Add(VCODEC_H264_1, (int)Camera4K2KEquipment.StreamType.st_1);
                            break;

                        case (int)Camera4K2KEquipment.StreamType.st_2:
                            ret.Add(VCODEC_H264_2, (int)Camera4K2KEquipment.StreamType.st_2);
                            break;

                        case (int)Camera4K2KEquipment.StreamType.st_3:
                            ret.Add(VCODEC_H264_3, (int)Camera4K2KEquipment.StreamType.st_3);
                            break;
                        case (int)Camera4K2KEquipment.StreamType.st_4:
                            ret.Add(VCODEC_H264_4, (int)Camera4K2KEquipment.StreamType.st_4);
                            break;
                        default:
                            throw new ArgumentException("h264 activexStreamType");
                    }
                    break;
            }

            // Callers add nothing to this dictionary, and CallCgi only reads it.
            return ret;
        }



    }
}
