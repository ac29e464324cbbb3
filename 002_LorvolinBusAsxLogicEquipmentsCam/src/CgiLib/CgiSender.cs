/*
 * CgiBase subclasses supply a request path and turn a response into a result. The single CgiSender
 * finds the subclass by class name through reflection, caches one instance per name, and sends the
 * request through the connection with a 10-second timeout and a random rnd parameter. Success
 * replies and HTTP error replies are both passed to the CGI's CreateResult. Timeouts and
 * connection failures are thrown to the caller. Cached instances are shared by every call and
 * thread, so CreateResult should not keep per-call state in fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
    /// <summary>
    /// CGI定義 (要求と、応答から作る結果)
    /// </summary>
    public abstract class CgiBase
    {
        /// <summary>
        /// 要求のパスとクエリ (パラメータはこの後に付く)
        /// </summary>
        public abstract string Request { get; }

        /// <summary>
        /// 応答から結果を作る
        /// </summary>
        /// <param name="status">HTTPステータス</param>
        /// <param name="body">応答本文</param>
        /// <returns>結果</returns>
        public abstract object CreateResult(HttpStatusCode status, string body);
    }

    /// <summary>
    /// CGI送信
    /// </summary>
    public class CgiSender
    {
        /// <summary>
        /// タイムアウト[msec]
        /// </summary>
        private const int TIMEOUT = 10000;

        /// <summary>
        /// インスタンス
        /// </summary>
        private static readonly CgiSender _instance = new CgiSender();

        /// <summary>
        /// キャッシュ回避用の乱数
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// CGI名ごとのCGI定義
        /// </summary>
        private readonly Dictionary<string, CgiBase> _cgis = new Dictionary<string, CgiBase>();

        /// <summary>
        /// インスタンス
        /// </summary>
        public static CgiSender Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 要求がキャッシュから返されないための値
        /// </summary>
        public static string GetRandomValue
        {
            get
            {
                // System.Random is not thread-safe, so calls are serialized. Next returns a
                // non-negative int as decimal text.
                lock (_random)
                {
                    return _random.Next().ToString();
                }
            }
        }

        /// <summary>
        /// CGIを呼び出す
        /// </summary>
        /// <param name="connection">接続情報</param>
        /// <param name="cgiName">CGI名 (CgiBase を継承したクラス名)</param>
        /// <param name="param">パラメータ</param>
        /// <param name="randomValue">キャッシュ回避用の値</param>
        /// <returns>CGIが応答から作った結果 (HTTPエラーの応答も含む)</returns>
        /// <exception cref="WebException">接続できない、またはタイムアウト</exception>
        public object CallCgi(HttpConnection connection, string cgiName, string param, string randomValue)
        {
            // An unknown name throws ArgumentException here, before any request is sent.
            CgiBase cgi = FindCgi(cgiName);
            // Example: "/cgi-bin/getuid?vcodec=" + "jpeg" + "&rnd=12345" gives
            // "/cgi-bin/getuid?vcodec=jpeg&rnd=12345". Request must already contain '?' because
            // "&rnd=" is appended.
            HttpWebRequest request = connection.CreateRequest(cgi.Request + param + "&rnd=" + randomValue, TIMEOUT);
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return CreateResult(cgi, response);
                }
            }
            catch (WebException ex) when (ex.Status == WebExceptionStatus.ProtocolError)
            {
                // ProtocolError means the server replied with an error status such as 404 or 500.
                // ex.Response is that reply, and it is parsed like a 200.
                using (HttpWebResponse response = (HttpWebResponse)ex.Response)
                {
                    return CreateResult(cgi, response);
                }
            }
        }

        /// <summary>
        /// 応答本文を読み、CGIに結果を作らせる
        /// </summary>
        private static object CreateResult(CgiBase cgi, HttpWebResponse response)
        {
            // The whole body is read as text before CreateResult runs. The response is disposed
            // afterwards by the caller's using block.
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return cgi.CreateResult(response.StatusCode, reader.ReadToEnd());
            }
        }

        /// <summary>
        /// CGI名からCGI定義を探す
        /// </summary>
        private CgiBase FindCgi(string cgiName)
        {
            // The lock guards the dictionary, so two threads asking for a new name do not both add
            // it.
            lock (_cgis)
            {
                CgiBase cgi;
                if (!_cgis.TryGetValue(cgiName, out cgi))
                {
                    // Only types in CgiBase's own assembly are searched. Abstract bases are
                    // excluded, a match needs a public parameterless constructor, and if several
                    // types share the name the last one found wins.
                    foreach (Type type in typeof(CgiBase).Assembly.GetTypes())
                    {
                        if (type.Name == cgiName && type.IsSubclassOf(typeof(CgiBase)) && !type.IsAbstract)
                        {
                            cgi = (CgiBase)Activator.CreateInstance(type);
                        }
                    }
                    // Nothing is cached on failure, so each call with the same bad name scans the
                    // assembly again.
                    if (cgi == null)
                    {
                        throw new ArgumentException("cgiName " + cgiName);
                    }
                    _cgis.Add(cgiName, cgi);
                }
                return cgi;
            }
        }
    }
}
