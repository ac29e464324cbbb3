/*
 * Sends a plain HTTP GET to a device identified by an int IPv4 address and returns the status code
 * and body through out parameters. HTTP errors and failed connections are reported through those
 * values instead of being thrown.
 */
using System.IO;
using System.Net;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// HTTP
    /// </summary>
    public class ProtocolHttp
    {
        /// <summary>
        /// 相手のIPアドレス
        /// </summary>
        private readonly int _ip;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ip">IPアドレス</param>
        public ProtocolHttp(int ip)
        {
            _ip = ip;
        }

        /// <summary>
        /// 送信タイムアウト[msec]
        /// </summary>
        public int TimeoutSend { get; set; }

        /// <summary>
        /// GET http://IP/path
        /// </summary>
        /// <param name="path">パス</param>
        /// <param name="status">HTTPステータス (応答なしは -1)</param>
        /// <param name="content">応答本文</param>
        public void HttpGet(string path, out int status, out string content)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + ConvertIp.ToString(_ip) + "/" + path);
            // A null proxy sends the request straight to the device, bypassing any system proxy.
            request.Proxy = null;
            request.Timeout = TimeoutSend;
            // These values remain when no response arrives, such as on a timeout or a refused
            // connection.
            status = -1;
            content = string.Empty;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    status = (int)response.StatusCode;
                    content = reader.ReadToEnd();
                }
            }
            catch (WebException ex)
            {
                // Error statuses such as 404 arrive as a WebException that carries a response;
                // only the status code is kept and the content stays empty.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null)
                {
                    status = (int)response.StatusCode;
                }
            }
        }
    }
}
