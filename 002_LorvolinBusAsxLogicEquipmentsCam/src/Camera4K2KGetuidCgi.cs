using System.Net;
using Lorvolin.Bus.Asx.FW.CgiLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Camera4K2K
{
    /// <summary>
    /// 4Kカメラ getuid CGI (リソース確保用UIDの取得)
    /// 応答は NAME=VALUE の行: uid、capture_mode、送出していないストリームなら error=stream_not_sent
    /// </summary>
    public abstract class Camera4K2KGetuidCgi : CgiBase
    {
        /// <summary>
        /// 要求 (パラメータは vcodec の値、"&amp;ch=n" を含むことがある)
        /// </summary>
        public override string Request
        {
            get { return "/cgi-bin/getuid?vcodec="; }
        }

        /// <summary>
        /// 応答から LogOnInfo を作る (HTTPエラーは NG のまま)
        /// </summary>
        public override object CreateResult(HttpStatusCode status, string body)
        {
            LogOnInfo logOnInfo = new LogOnInfo();
            if (status != HttpStatusCode.OK)
            {
                return logOnInfo;
            }
            foreach (string line in body.Split('\n'))
            {
                string[] pair = line.Trim().Split(new char[] { '=' }, 2);
                if (pair.Length < 2)
                {
                    continue;
                }
                switch (pair[0])
                {
                    case "uid":
                        logOnInfo.Uid = pair[1];
                        logOnInfo.Result = LogOnResult.Ok;
                        break;
                    case "capture_mode":
                        logOnInfo.ImageCaptureMode = (pair[1] == "crop") ? ImageCapture.ModeCrop : ImageCapture.None;
                        break;
                    case "error":
                        if (pair[1] == "stream_not_sent")
                        {
                            logOnInfo.Result = LogOnResult.StreamTypeMismatchError;
                        }
                        break;
                }
            }
            return logOnInfo;
        }
    }

    /// <summary>
    /// MPEG/JPEG時の getuid CGI
    /// </summary>
    public class Camera4K2KMpegJpeg_Getuid_Cgi : Camera4K2KGetuidCgi
    {
    }

    /// <summary>
    /// MPEG/JPEG時の getuid CGI (再送)
    /// </summary>
    public class Camera4K2KMpegJpeg_Getuid_Cgi_Retry : Camera4K2KGetuidCgi
    {
    }

    /// <summary>
    /// H.264/H.265時の getuid CGI
    /// </summary>
    public class Camera4K2KMpegH264_Getuid_Cgi : Camera4K2KGetuidCgi
    {
    }

    /// <summary>
    /// H.264/H.265時の getuid CGI (再送)
    /// </summary>
    public class Camera4K2KMpegH264_Getuid_Cgi_Retry : Camera4K2KGetuidCgi
    {
    }
}
