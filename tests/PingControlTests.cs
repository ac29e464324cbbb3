/*
 * Checks PingControl using only loopback and invalid addresses, so no outside network is needed.
 * It covers the public PingDevices and PingDevicesTTL over TargetDeviceInfo, the private
 * PingDevices overload over DeviceInform (reached by reflection), the PC address string and
 * IsSuccess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;
using Xunit;
using States = Lorvolin.Bus.AdminConsole.AcDocument.SADeviceProperty.DeviceStates;

namespace Tests
{
    /// <summary>
    /// 003 PingControl: ループバックアドレスだけに Ping する
    /// </summary>
    public class PingControlTests
    {
        private const int OK = 0x46504650;
        private const int BAD_PARAMETER = 0x46564652;
        private static readonly string[] ADDRESSES = { "127.0.0.1", "127.0.0.2", "127.0.0.1", "0.0.0.0" };

        private readonly PingControl _ping = new PingControl();

        [Fact]
        public void PingDevicesGivesEachDeviceItsResultAndState()
        {
            TargetDeviceInfo[] targets = ADDRESSES.Select(ip => new TargetDeviceInfo { IpAddress = ip }).ToArray();
            _ping.PingDevices(targets);
            Assert.Equal(new[] { OK, OK, OK, BAD_PARAMETER }, targets.Select(t => t.Result));

            DeviceInform[] devices = Devices();
            // This overload is private. Besides Result, it is expected to set each device's
            // status, with Disable for the failed address.
            typeof(PingControl).GetMethod("PingDevices", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_ping, new object[] { devices });
            Assert.Equal(new[] { OK, OK, OK, BAD_PARAMETER }, devices.Select(d => d.Result));
            Assert.Equal(new[] { States.Enable, States.Enable, States.Enable, States.Disable }, devices.Select(d => d.UserSetupProperty.DeviceStatus).ToArray());
        }

        [Fact]
        public void PingDevicesTTLPingsWithAHopLimit()
        {
            TargetDeviceInfo[] targets = ADDRESSES.Select(ip => new TargetDeviceInfo { IpAddress = ip }).ToArray();
            // Loopback needs no hop, so a TTL of 1 gives the same results.
            _ping.PingDevicesTTL(targets, 1);
            Assert.Equal(new[] { OK, OK, OK, BAD_PARAMETER }, targets.Select(t => t.Result));
        }

        [Fact]
        public void PCAddressesAreThoseOfTheCardsThatAreUp()
        {
            IEnumerable<string> expected = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString());

            // The expected string is built the same way: the IPv4 unicast addresses of every card
            // that is up and not loopback, in enumeration order, joined with " / ".
            Assert.Equal(string.Join(" / ", expected), PingControl.GetPCIPv4AddrString());
        }

        [Fact]
        public void NullArrayDoesNothing()
        {
            _ping.PingDevices(null);
            // The test passes as long as neither call throws.
            _ping.PingDevicesTTL(null, 1);
        }

        [Fact]
        public void IsSuccessReadsTheClassHalfOnly()
        {
            // Only the upper 16 bits are compared. 0x4650FFFF shares 0x4650 with OK and succeeds,
            // while 0x46564650 fails because its upper half is 0x4656, even though its lower half
            // matches OK.
            Assert.True(PingControl.IsSuccess(0x4650FFFF));
            Assert.False(PingControl.IsSuccess(0x46564650));
        }

        private static DeviceInform[] Devices()
        {
            return ADDRESSES.Select(ip => new DeviceInform { IpAddrInfo = new InfoIpAddr(ConvertIp.ToInt(ip)), UserSetupProperty = new SADeviceProperty() }).ToArray();
        }
    }
}
