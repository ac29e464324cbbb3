/*
 * Lists the IPv4 addresses of this PC's network interfaces that are up and not loopback. Each
 * address is returned as an int in the byte order ConvertIp.ToInt produces.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Lorvolin.Bus.AdminConsole.AcCommon;

namespace Lorvolin.Bus.AdminConsole.AcProtocol
{
    /// <summary>
    /// ネットワークカード情報
    /// </summary>
    public class NetworkInterfaceInfo
    {
        /// <summary>
        /// IPv4アドレス
        /// </summary>
        public int IPv4Address { get; set; }
    }

    /// <summary>
    /// ネットワーク
    /// </summary>
    public static class Network
    {
        /// <summary>
        /// このPCのネットワークカード情報 (動作中でループバック以外のカードの IPv4 アドレスごと)
        /// </summary>
        /// <param name="info">カード情報</param>
        /// <returns>200:成功</returns>
        public static int GetNetworkCardInfo(out NetworkInterfaceInfo[] info)
        {
            List<NetworkInterfaceInfo> list = new List<NetworkInterfaceInfo>();
            foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (card.OperationalStatus != OperationalStatus.Up || card.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation address in card.GetIPProperties().UnicastAddresses)
                {
                    // IPv6 addresses are skipped. An interface with two IPv4 addresses yields two
                    // entries, and one with none yields no entry.
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        NetworkInterfaceInfo item = new NetworkInterfaceInfo();
                        item.IPv4Address = ConvertIp.ToInt(address.Address.ToString());
                        list.Add(item);
                    }
                }
            }
            info = list.ToArray();
            // The return value is always 200; when no interface qualifies, the result is an empty
            // array rather than an error.
            return 200;
        }
    }
}
