/*
 * Command-line sample with two modes. With "ping" first, it pings each following address through
 * PingControl and prints each result and this PC's IPv4 address. Otherwise it sets the shared
 * destination and language from the arguments and runs SelectPropForm with the given path.
 */
using System;
using System.Windows.Forms;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcForms;

namespace AcFormsExample
{
    /// <summary>
    /// 例: 管理コンソールのフォーム部品
    /// 引数: ping アドレス… / オフラインエディタのパス 仕向け(JP, Europe, Asia, Ch) 言語(Japanese, English …)
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // At least one argument is required, and in ping mode every argument after the first
            // is treated as an address.
            if (args[0] == "ping")
            {
                TargetDeviceInfo[] devices = new TargetDeviceInfo[args.Length - 1];
                for (int i = 0; i < devices.Length; i++)
                {
                    devices[i] = new TargetDeviceInfo();
                    devices[i].IpAddress = args[i + 1];
                }
                new PingControl().PingDevices(devices);
                foreach (TargetDeviceInfo device in devices)
                {
                    Console.WriteLine("{0}: 0x{1:X8} IsSuccess={2}", device.IpAddress, device.Result, PingControl.IsSuccess(device.Result));
                }
                Console.WriteLine("PC: {0}", PingControl.GetPCIPv4AddrString());
            }
            else
            {
                // Enum.Parse is called without ignoreCase, so names must match exactly, for
                // example "Europe"; both shared values are set before the form is created.
                SharedInstance.CountryDestinationType = (CountryDestinationTypes)Enum.Parse(typeof(CountryDestinationTypes), args[1]);
                SharedInstance.Language = (WordingCtrl.LanguageType)Enum.Parse(typeof(WordingCtrl.LanguageType), args[2]);
                Application.Run(new SelectPropForm(args[0], SharedInstance.CountryDestinationType));
            }
        }
    }
}
