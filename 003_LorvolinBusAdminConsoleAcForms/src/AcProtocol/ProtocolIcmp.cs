using System.Net.NetworkInformation;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// Ping の対象と結果
    /// </summary>
    public class PingData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ip">IPアドレス</param>
        public PingData(int ip)
        {
            IpAddr = ip;
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public int IpAddr { get; set; }

        /// <summary>
        /// 呼び出し元の情報
        /// </summary>
        public object Param { get; set; }

        /// <summary>
        /// 結果 (200:応答あり)
        /// </summary>
        public int Result { get; set; }
    }

    /// <summary>
    /// ICMP
    /// </summary>
    public class ProtocolIcmp
    {
        /// <summary>
        /// 応答あり
        /// </summary>
        private const int RESULT_OK = 200;

        /// <summary>
        /// 各対象に ICMP エコーを1回送る
        /// </summary>
        /// <param name="pingData">対象 (Result に結果が入る)</param>
        /// <param name="timeout">タイムアウト[msec]</param>
        public void Ping(ref PingData[] pingData, int timeout)
        {
            Send(pingData, timeout, new PingOptions());
        }

        /// <summary>
        /// 各対象にホップ数を限って ICMP エコーを1回送る
        /// </summary>
        /// <param name="pingData">対象 (Result に結果が入る)</param>
        /// <param name="timeout">タイムアウト[msec]</param>
        /// <param name="hopLimit">ホップ数 (TTL)</param>
        public void PingTTL(ref PingData[] pingData, int timeout, int hopLimit)
        {
            Send(pingData, timeout, new PingOptions(hopLimit, true));
        }

        /// <summary>
        /// 送信
        /// </summary>
        private static void Send(PingData[] pingData, int timeout, PingOptions options)
        {
            foreach (PingData data in pingData)
            {
                using (Ping ping = new Ping())
                {
                    try
                    {
                        PingReply reply = ping.Send(ConvertIp.ToString(data.IpAddr), timeout, new byte[32], options);
                        data.Result = (reply.Status == IPStatus.Success) ? RESULT_OK : (int)reply.Status;
                    }
                    catch (PingException)
                    {
                        data.Result = (int)IPStatus.Unknown;
                    }
                }
            }
        }
    }
}
