// スタンドイン: 4Kカメラの代わり。本物のカメラ (機器) はここでは手に入らない。
// 127.0.0.1 の HTTP サーバーで /cgi-bin/getuid だけに答える: 送出中のストリームなら新しい uid とキャプチャーモード、
// それ以外は error=stream_not_sent。Basic 認証でユーザーとパスワードを確かめる。
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace StandInCamera
{
    /// <summary>
    /// スタンドインのカメラ
    /// </summary>
    public class StandInCamera
    {
        /// <summary>
        /// HTTPサーバー
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>
        /// 正しい Authorization ヘッダ
        /// </summary>
        private readonly string _authorization;

        /// <summary>
        /// キャプチャーモード (crop など)
        /// </summary>
        private readonly string _captureMode;

        /// <summary>
        /// 送出中のストリーム (jpeg, h264, h264_2 …)
        /// </summary>
        private readonly List<string> _streams;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StandInCamera(int port, string userName, string password, string captureMode, IEnumerable<string> streams)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            _captureMode = captureMode;
            _streams = new List<string>(streams);
        }

        /// <summary>
        /// 待ち受け開始
        /// </summary>
        public void Start()
        {
            _listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 待ち受け終了
        /// </summary>
        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>
        /// 要求に答え続ける
        /// </summary>
        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                HttpListenerResponse response = context.Response;
                string text = string.Empty;
                if (context.Request.Headers["Authorization"] != _authorization)
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"camera\"");
                }
                else if (context.Request.Url.AbsolutePath != "/cgi-bin/getuid")
                {
                    response.StatusCode = 404;
                }
                else if (_streams.Contains(context.Request.QueryString["vcodec"]))
                {
                    text = "uid=" + Guid.NewGuid().ToString("N") + "\r\ncapture_mode=" + _captureMode + "\r\n";
                }
                else
                {
                    text = "error=stream_not_sent\r\n";
                }
                Console.WriteLine("{0} -> {1} {2}", context.Request.Url.PathAndQuery, response.StatusCode, text.Replace("\r\n", " "));
                byte[] body = Encoding.ASCII.GetBytes(text);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }
        }

        /// <summary>
        /// 引数: ポート ユーザー パスワード キャプチャーモード ストリーム…
        /// </summary>
        public static void Main(string[] args)
        {
            new StandInCamera(int.Parse(args[0]), args[1], args[2], args[3], new ArraySegment<string>(args, 4, args.Length - 4)).Start();
            Console.WriteLine("stand-in camera on http://127.0.0.1:{0}/ (Ctrl+C to stop)", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
