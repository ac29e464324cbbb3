/*
 * Holds a device's base URL, optional proxy and Basic credentials, all fixed at construction, and
 * builds a fresh HttpWebRequest for each call. CreateRequest resolves the given path against the
 * base URL, attaches the proxy and timeout, and scopes the credentials to that exact request URI
 * under the authentication type's name.
 */
using System;
using System.Net;
using System.Security;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
    /// <summary>
    /// 機器へのHTTP接続情報
    /// </summary>
    public class HttpConnection
    {
        /// <summary>
        /// 認証方式
        /// </summary>
        public enum AuthenticationType
        {
            /// <summary>
            /// Basic認証
            /// </summary>
            Basic,
        }

        /// <summary>
        /// 機器のURL (http または https)
        /// </summary>
        private readonly Uri _baseUri;

        /// <summary>
        /// プロキシ (プロキシ設定なしは null)
        /// </summary>
        private readonly IWebProxy _proxy;

        /// <summary>
        /// 認証情報
        /// </summary>
        private readonly NetworkCredential _credential;

        /// <summary>
        /// 認証方式
        /// </summary>
        private readonly AuthenticationType _authentication;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HttpConnection(string hostName, int httpPort, string proxyName, int proxyPort, bool proxySetting, string userName, SecureString password, bool ssl, AuthenticationType authentication)
        {
            _baseUri = new UriBuilder(ssl ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, hostName, httpPort).Uri;
            // When proxySetting is false, proxyName and proxyPort are ignored and each request
            // gets a null Proxy, so it goes to the device directly.
            _proxy = proxySetting ? new WebProxy(proxyName, proxyPort) : null;
            _credential = new NetworkCredential(userName, password);
            _authentication = authentication;
        }

        /// <summary>
        /// 1回の要求を作る
        /// </summary>
        /// <param name="pathAndQuery">パスとクエリ</param>
        /// <param name="timeout">タイムアウト[msec]</param>
        /// <returns>要求</returns>
        public HttpWebRequest CreateRequest(string pathAndQuery, int timeout)
        {
            Uri uri = new Uri(_baseUri, pathAndQuery);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Proxy = _proxy;
            request.Timeout = timeout;
            CredentialCache credentials = new CredentialCache();
            // The credential is registered for this URI prefix and for the scheme named by the
            // enum value ("Basic"), so it is offered only for that scheme at that address.
            credentials.Add(uri, _authentication.ToString(), _credential);
            request.Credentials = credentials;
            return request;
        }
    }
}
