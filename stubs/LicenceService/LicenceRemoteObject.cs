// スタンドイン: ライセンスサーバーのリモートオブジェクトの代わり。
// 本物のライセンスサービスはここでは手に入らないため、読み書きはすべて拒否する (false を返し、何も書かない)。
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;

namespace Lorvolin.Bus.Asx.Logic.LicenceRemoteObject
{
    /// <summary>
    /// ライセンスサービスのリモートオブジェクト (スタンドイン: 常に拒否)
    /// </summary>
    public class LicenceRemoteObject : MarshalByRefObject
    {
        /// <summary>
        /// レジストリ値読み込み (常に拒否)
        /// </summary>
        public bool ReadKey(string path, string name, string key, ref string value, bool localMachine)
        {
            return false;
        }

        /// <summary>
        /// レジストリ値書き込み (常に拒否)
        /// </summary>
        public bool Call(string path, string name, string value, string key, bool localMachine)
        {
            return false;
        }

        /// <summary>
        /// IPCポート licenceReg で message を公開し、止められるまで待つ
        /// </summary>
        public static void Main()
        {
            // Mono の IPC チャネルはセキュリティ設定に対応しないため ensureSecurity は false
            ChannelServices.RegisterChannel(new IpcServerChannel("licenceReg"), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(LicenceRemoteObject), "message", WellKnownObjectMode.Singleton);
            Console.WriteLine("licence service stand-in: ipc://licenceReg/message (refuses every call). Ctrl+C to stop.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
