/*
 * Registers licence keys given as name=value arguments, then reads back the stored state and
 * prints it. With "service" as the first argument, it registers an IPC client channel and uses
 * LicenceKeyManage.Instance with GetRegistry; otherwise it uses InstanceDirect with
 * GetRegistryDirect. The read-back comes after all registrations, so the printed values include
 * them.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Data;

namespace LicenceKeyExample
{
    /// <summary>
    /// 例: 登録キーを登録して読み戻す
    /// 引数: [service] main=登録値 demo=登録値 option=登録キー demooption=登録キー …
    /// (登録値は RegistKey,RegistrationNo,ProductNo,SoftCategory,Destinations)
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            LicenceKeyManage manage;
            // This one flag chooses both the instance and the read-back method, so the two always
            // belong to the same path.
            bool service = args.Length > 0 && args[0] == "service";
            if (service)
            {
                // Mono の IPC チャネルはセキュリティ設定に対応しないため、クライアントチャネルを先に登録する
                ChannelServices.RegisterChannel(new IpcClientChannel("ipc client", new BinaryClientFormatterSinkProvider()), false);
                manage = LicenceKeyManage.Instance;
            }
            else
            {
                manage = LicenceKeyManage.InstanceDirect;
            }

            foreach (string arg in args)
            {
                string[] pair = arg.Split(new char[] { '=' }, 2);
                // Arguments without '=', including "service" itself, are skipped.
                if (pair.Length < 2)
                {
                    continue;
                }
                // select is the position in this list: main 0, demo 1, option 2, demooption 3. An
                // unknown name gives -1 and is still passed on to CreateRegistry.
                int select = Array.IndexOf(new string[] { "main", "demo", "option", "demooption" }, pair[0]);
                string[] items = pair[1].Split(',');
                // メインはソフト区分を登録値の4番目から取る
                int softCategory = (select < 2 && items.Length > 3) ? int.Parse(items[3]) : 1;
                // new DateTime(0) is DateTime.MinValue, passed as the registration date.
                Console.WriteLine("register {0} {1}: {2}", pair[0], pair[1], manage.CreateRegistry(pair[1], select, softCategory, new DateTime(0)));
            }

            if (service)
            {
                manage.GetRegistry();
            }
            else
            {
                // GetRegistryDirect refreshes the properties printed below, matching the direct
                // instance chosen above.
                manage.GetRegistryDirect();
            }

            Console.WriteLine("RegistryAccessReady: {0}", manage.RegistryAccessReady);
            Console.WriteLine("StartDate: {0:s}", manage.StartDate);
            InstallationInfo info = manage.InstallationInfo;
            Console.WriteLine("InstallationInfo: ModelCode={0} DestinationsCode={1} EncryptedVersion={2} ProductCategory={3}", info.ModelCode, info.DestinationsCode, info.EncryptedVersion, info.ProductCategory);
            Console.WriteLine("MPRIDInfo: {0}", manage.MPRIDInfo);
            foreach (RegistKeyInfoMain main in manage.RegistKeyInfoMain)
            {
                PrintMain("Main", main);
            }
            foreach (RegistKeyInfoOption option in manage.RegistKeyInfoOption)
            {
                Console.WriteLine("Option: RegistKey={0} Category={1} Date={2:s}", option.RegistKey, option.Category, option.RegistrationDate);
            }
            PrintMain("RegistKeyInfoMainRegisted", manage.RegistKeyInfoMainRegisted);
        }

        private static void PrintMain(string title, RegistKeyInfoMain main)
        {
            Console.WriteLine("{0}: RegistKey={1} RegistrationNo={2} ProductNo={3} SoftCategory={4} Destinations={5} Category={6} Date={7:s} Existence={8}",
                title, main.RegistKey, main.RegistrationNo, main.ProductNo, main.SoftCategory, main.Destinations, main.Category, main.RegistrationDate, main.RegistrationExistence);
        }
    }
}
