using System.Net;
using System.Net.Sockets;

namespace Lorvolin.Bus.AdminConsole.AcCommon
{
    /// <summary>
    /// IPアドレス情報
    /// </summary>
    public class InfoIpAddr
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InfoIpAddr()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ip">IPアドレス (ConvertIp.ToInt の値)</param>
        public InfoIpAddr(int ip)
        {
            IpAddr = ip;
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public int IpAddr { get; set; }

        /// <summary>
        /// HTTPポート番号
        /// </summary>
        public int HttpPortNo { get; set; }
    }

    /// <summary>
    /// IPアドレス変換 ("a.b.c.d" と int (a が上位バイト))
    /// </summary>
    public static class ConvertIp
    {
        /// <summary>
        /// "a.b.c.d" を int にする
        /// </summary>
        /// <returns>IPアドレス、アドレスでなければ 0</returns>
        public static int ToInt(string ip)
        {
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address) || address.AddressFamily != AddressFamily.InterNetwork)
            {
                return 0;
            }
            byte[] bytes = address.GetAddressBytes();
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
        }

        /// <summary>
        /// int を "a.b.c.d" にする
        /// </summary>
        public static string ToString(int ip)
        {
            return string.Format("{0}.{1}.{2}.{3}", (ip >> 24) & 0xFF, (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF);
        }
    }

    /// <summary>
    /// パラメータチェック
    /// </summary>
    public static class CheckParam
    {
        /// <summary>
        /// 機器が持てるIPアドレスか判定する
        /// </summary>
        /// <param name="ip">IPアドレス</param>
        /// <param name="isSelfLimitFlag">true:自己割り当て (169.254.0.0/16) も不可</param>
        /// <returns>0:有効 1:無効 (0.0.0.0、224.0.0.0 以上)</returns>
        public static int IpValid(int ip, bool isSelfLimitFlag)
        {
            uint address = (uint)ip;
            if (address == 0 || address >= 0xE0000000 || (isSelfLimitFlag && (address & 0xFFFF0000) == 0xA9FE0000))
            {
                return 1;
            }
            return 0;
        }
    }
}
