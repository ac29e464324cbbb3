/*
 * Builds the log-on arguments from the command line and calls EncoderLogOnCgiSender.SendCgi once
 * without retry. It then prints the returned Result, Uid and Resolution together with the
 * StreamType held by the EncoderChInfo after the call.
 */
using System;
using System.Security;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Camera4K2K;

namespace CameraLogOnExample
{
    /// <summary>
    /// 例: 4Kカメラに LogOn する
    /// 引数: ホスト ポート ユーザー パスワード 画像形式(1:JPEG 3:H.264 5:H.265) 同時再生台数 送出モード(BaseStreamType) オーダーストリーム [ActiveXストリーム]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The password is copied character by character into a SecureString, the type
            // HttpConnection takes for its credential.
            SecureString password = new SecureString();
            foreach (char c in args[3])
            {
                password.AppendChar(c);
            }
            EncoderChInfo encoderInfo = new EncoderChInfo();
            encoderInfo.BaseStreamType = int.Parse(args[6]);
            encoderInfo.StreamType = int.Parse(args[7]);
            // The ninth argument is optional, and 0 is passed when it is absent.
            int activexStreamType = (args.Length > 8) ? int.Parse(args[8]) : 0;

            LogOnInfo logOnInfo = EncoderLogOnCgiSender.SendCgi(EncoderLogOnCgiSender.RetryState.NotRetry, args[0], int.Parse(args[1]), args[2], password,
                int.Parse(args[4]), ResolutionType.r320_480_2CH, encoderInfo.StreamType, 1, string.Empty, 0, false, 0, int.Parse(args[5]), string.Empty, string.Empty,
                encoderInfo, AreaLayoutType.Free, false, AreaQuoridorType.Half, HttpConnection.AuthenticationType.Basic, activexStreamType);

            Console.WriteLine("Result: {0}", logOnInfo.Result);
            Console.WriteLine("Uid: {0}", logOnInfo.Uid);
            // encoderInfo was passed into SendCgi, so StreamType is read after the call to show
            // the value it holds at that point.
            Console.WriteLine("StreamType: {0}", encoderInfo.StreamType);
            Console.WriteLine("Resolution: {0}", logOnInfo.Resolution);
        }
    }
}
