/*
 * Pings a batch of devices by IPv4 address and writes a packed result code, and where attached an
 * enable/disable state, back onto each device. The public PingDevices and PingDevicesTTL copy the
 * caller's TargetDeviceInfo entries into DeviceInform objects. The private overloads then validate
 * each address, ping each distinct valid address once through the instance's ProtocolIcmp, and
 * spread each address's outcome to every device that shares it. Result codes hold an eErrClasses
 * value in the upper 16 bits and an eErrDetails value in the lower 16, and IsSuccess reads only
 * the class half. Constructing the first PingControl in the process can also start a background
 * HTTP GET to the PC's first network interface.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcDocument;
using Lorvolin.Bus.AdminConsole.AcProtocol;

namespace Lorvolin.Bus.AdminConsole.AcForms
{
    /// <summary>
    /// Holds no per-call state besides the ICMP helper, so the same instance can run several ping
    /// batches in turn.
    /// </summary>
    public class PingControl
    {
        /// <summary>
        /// Static, so it is shared by all instances. It is set to true after the first constructor
        /// calls Init, even when Init returns early, so later instances never retry Init.
        /// </summary>
        private static bool _initializedFlag = false;
        /// <summary>
        /// Each PingControl has its own ICMP helper, and both PingDevices and PingDevicesTTL send
        /// through it.
        /// </summary>
        private ProtocolIcmp m_Icmp = new ProtocolIcmp();

        /// <summary>
        /// エラークラス
        /// </summary>
        public enum eErrClasses
        {
            /// <summary>
            /// Class values go in the upper 16 bits of a result code. Canceled (0x4651) equals
            /// eErrDetails.ErrorUnknown numerically, which is harmless because the two enums never
            /// share a half.
            /// </summary>
            Dummy = 0x00000000,                 /** ダミー */
            Ok = 0x00004650,                    /** 動作成功 */
            Canceled = 0x00004651,              /** キャンセルされた */
            ErrorUnknown = 0x00004652,          /** 原因不明のエラー */
            ErrorSystem = 0x00004653,           /** システムコールの失敗 */
            ErrorDownloadProperty = 0x00004654, /** 機器から設定情報の取得に失敗した */
            ErrorUploadProperty = 0x00004655,	/** 機器への設定情報の送信に失敗した */
            ErrorPing = 0x00004656,				/** Pingエラー*/
            ErrUpdateFirm = 0x00004657,			/** ファームウェア更新時にエラー*/
        }

        /// <summary>
        /// エラー詳細
        /// </summary>
        public enum eErrDetails
        {
            /// <summary>
            /// Detail values go in the lower 16 bits. Only Ok, ErrorBadParameter and ErrorTimeout
            /// are produced by the code here.
            /// </summary>
            Dummy = 0x00000000,                 /** ダミー */
            Ok = 0x00004650,                    /** 動作成功 */
            ErrorUnknown = 0x00004651,          /** 原因不明のエラー */
            ErrorBadParameter = 0x00004652,     /** 不正なパラメータがダイアログに渡された */
            ErrorCouldNotStart = 0x00004653,    /** システムコールの失敗 */
            ErrorTimeout = 0x00004654,          /** プロトコル実行中に何かしらのタイムアウト */
            ErrorTargetNotFound = 0x00004655,   /** 通信対象機器が見つからない */
        }

        public PingControl()
        {
            // Only the first instance ever runs Init; constructing more instances does no network
            // work.
            if (!_initializedFlag)
            {
                this.Init();
                _initializedFlag = true;
            }
        }

        /// <summary>
        /// Public, so a caller can also run it directly, and each such call starts another request
        /// thread.
        /// </summary>
        public void Init()
        {
            //PC IP
            NetworkInterfaceInfo[] pInfo = null;
            // A return of 200 means the adapter list was read. Any other code, or an empty list,
            // ends Init without starting a thread.
            int iRet = Network.GetNetworkCardInfo(out pInfo);
            if (200 != iRet)
            {
                return;
            }
            if (0 >= pInfo.Length)
            {
                return;
            }

            // The request runs on its own thread, so the constructor does not wait for it. Its
            // outcome is not reported anywhere.
            Thread theThread = new Thread(new ParameterizedThreadStart(ThreadExecuteDummyHttpRequest));
            // Only the first interface returned by GetNetworkCardInfo is used as the request
            // target.
            theThread.Start(pInfo[0]);
        }

        /// <summary>
        /// ダミーの HTTP GETリクエストをスレッドで(タイムアウト100[msec])送信する
        /// </summary>
        protected void ThreadExecuteDummyHttpRequest(object parm)
        {
            NetworkInterfaceInfo ifInfo = (NetworkInterfaceInfo)parm;
            // Targets the PC's own interface address, taken from the NetworkInterfaceInfo passed
            // in as the thread argument.
            ProtocolHttp protoHttp = new ProtocolHttp(ifInfo.IPv4Address);
            protoHttp.TimeoutSend = 100;
            int retHttpResult = -1;
            string httpContent = string.Empty;
            // The status and body returned through the out parameters are discarded.
            protoHttp.HttpGet("helloworld", out retHttpResult, out httpContent);
        }

        public void PingDevices(TargetDeviceInfo[] targetDevInfos)
        {
            // A null array leaves everything untouched. An empty array still runs the private pass
            // with an empty ping list.
            if (targetDevInfos == null)
            {
                return;
            }

            int targetDevInfosLength = targetDevInfos.Length;
            // defInfos stays parallel to targetDevInfos by index, which the copy-back loop below
            // relies on.
            DeviceInform[] defInfos = new DeviceInform[targetDevInfos.Length];
            for (int i = 0; i < targetDevInfosLength; ++i)
            {
                defInfos[i] = new DeviceInform();
                defInfos[i].DeviceType = targetDevInfos[i].DevType;
                // The address is converted to the integer form that InfoIpAddr, CheckParam.IpValid
                // and the ping data use as the lookup key.
                defInfos[i].IpAddrInfo = new InfoIpAddr(ConvertIp.ToInt(targetDevInfos[i].IpAddress));
                defInfos[i].IpAddrInfo.HttpPortNo = targetDevInfos[i].HttpPort;
                defInfos[i].UserName = targetDevInfos[i].UserName;
                defInfos[i].Password = targetDevInfos[i].Password;
            }

            // Resolves to the private DeviceInform[] overload. UserSetupProperty is left null on
            // these copies, so that pass only fills Result for them.
            this.PingDevices(defInfos);

            // 戻り値取得
            for (int i = 0; i < targetDevInfosLength; ++i)
            {
                // Every entry gets a Result, either ErrorBadParameter from validation or the ping
                // outcome for its address.
                targetDevInfos[i].Result = defInfos[i].Result;
            }
        }

        public void PingDevicesTTL(TargetDeviceInfo[] targetDevInfos, int segmentHopLimit)
        {
            if (targetDevInfos == null)
            {
                return;
            }

            int targetDevInfosLength = targetDevInfos.Length;
            DeviceInform[] defInfos = new DeviceInform[targetDevInfos.Length];
            for (int i = 0; i < targetDevInfosLength; ++i)
            {
                defInfos[i] = new DeviceInform();
                defInfos[i].DeviceType = targetDevInfos[i].DevType;
                defInfos[i].IpAddrInfo = new InfoIpAddr(ConvertIp.ToInt(targetDevInfos[i].IpAddress));
                defInfos[i].IpAddrInfo.HttpPortNo = targetDevInfos[i].HttpPort;
                defInfos[i].UserName = targetDevInfos[i].UserName;
                defInfos[i].Password = targetDevInfos[i].Password;
            }

            // The hop limit is passed through to ProtocolIcmp.PingTTL unchanged; nothing here
            // checks its range.
            this.PingDevicesTTL(defInfos, segmentHopLimit);

            // 戻り値取得
            for (int i = 0; i < targetDevInfosLength; ++i)
            {
                targetDevInfos[i].Result = defInfos[i].Result;
            }
        }

        /// <summary>
        /// Three passes: validate and deduplicate, ping all addresses at once, then map each
        /// address's code back to every device. Defaults: null entries or a null IpAddrInfo in
        /// defInfos are not checked.
        /// </summary>
        private void PingDevices(DeviceInform[] defInfos)
        {
            int nDeviceCount = defInfos.Length;
            Hashtable objHashTable = new Hashtable();
            List<PingData> theConsolidatedList = new List<PingData>();
            for (var i = 0; i < nDeviceCount; ++i)
            {
                // Any nonzero return from IpValid counts as invalid. Such a device is kept out of
                // the ping list and gets a bad-parameter result.
                if (0 != CheckParam.IpValid(defInfos[i].IpAddrInfo.IpAddr, isSelfLimitFlag: true))
                {
                    if (defInfos[i].DeviceType == 0)
                    {
                        if (defInfos[i].UserSetupProperty != null)
                        {
                            defInfos[i].UserSetupProperty.DeviceStatus = SADeviceProperty.DeviceStates.Disable;
                        }
                    }
                    else
                    {
                        if (defInfos[i].UserSetupProperty != null)
                        {
                            defInfos[i].UserSetupProperty.DeviceStatus = SADeviceProperty.DeviceStates.Disable;
                        }
                    }
                    defInfos[i].Result = MakeDllRetCode((int)eErrClasses.ErrorPing, (int)eErrDetails.ErrorBadParameter);
                    continue;               // 以後の Ping処理 を は 行わない

                }
                // Deduplicates by address. Only the first device with a given address becomes the
                // PingData Param, but every device with that address still receives the result in
                // the last loop.
                if (!objHashTable.ContainsKey(defInfos[i].IpAddrInfo.IpAddr))
                {
                    PingData xPingData = new PingData(defInfos[i].IpAddrInfo.IpAddr);
                    xPingData.Param = defInfos[i];
                    theConsolidatedList.Add(xPingData);
                    objHashTable.Add(defInfos[i].IpAddrInfo.IpAddr, defInfos[i]);
                }
            }

            PingData[] thePingDataArray = theConsolidatedList.ToArray();
            // A single call pings the whole list with 3000 as its timeout argument and fills each
            // entry's Result in place.
            m_Icmp.Ping(ref thePingDataArray, 3000);
            // Ping
            int nPingRetCode;
            Hashtable objPingResultHashTable = new Hashtable();
            foreach (var pingData in thePingDataArray)
            {
                // Only 200 counts as success. Every other ping result is reported as
                // ErrorPing/ErrorTimeout, whatever the actual cause.
                if (200 == pingData.Result)
                {
                    // Ping成功
                    nPingRetCode = MakeDllRetCode((int)eErrClasses.Ok, (int)eErrDetails.Ok);
                }
                else
                {
                    // Ping失敗
                    nPingRetCode = MakeDllRetCode((int)eErrClasses.ErrorPing,
                                                    (int)eErrDetails.ErrorTimeout);
                }
                // Add throws on a repeated key, which the deduplication above prevents as long as
                // the ping keeps each entry's IpAddr.
                objPingResultHashTable.Add(pingData.IpAddr, nPingRetCode);
            }

            // Ping結果を各デバイス情報に通知
            SADeviceProperty pDeviceProperty = null;
            {
                SADeviceProperty.DeviceStates eDeviceState;
                // Walks every device, not just the pinged ones, so devices sharing an address all
                // get the same code and state.
                foreach (var defInfo in defInfos)
                {
                    // Addresses rejected by IpValid were never put in the ping list, so they land
                    // here. They keep their ErrorBadParameter result and are marked Disable.
                    if (!objPingResultHashTable.ContainsKey(defInfo.IpAddrInfo.IpAddr))
                    {
                        // ハッシュテーブルに該当エントリーがない場合は Ping失敗にする
                        eDeviceState = SADeviceProperty.DeviceStates.Disable;
                    }
                    else
                    {
                        // Example: a reply yields 0x46504650, whose upper half 0x4650 is
                        // eErrClasses.Ok, so IsSuccess returns true and the state becomes Enable.
                        defInfo.Result = (int)objPingResultHashTable[defInfo.IpAddrInfo.IpAddr];
                        if (IsSuccess(defInfo.Result))
                        {
                            eDeviceState = SADeviceProperty.DeviceStates.Enable;
                        }
                        else
                        {
                            eDeviceState = SADeviceProperty.DeviceStates.Disable;
                        }
                    }

                    // The state is written only when a property object is attached. Result is set
                    // whether or not one is attached.
                    if (defInfo.UserSetupProperty != null)
                    {
                        pDeviceProperty = defInfo.UserSetupProperty;
                        pDeviceProperty.DeviceStatus = eDeviceState;
                    }
                }
            }
        }

        /// <summary>
        /// Same three passes as PingDevices, except the send goes through PingTTL with the caller's
        /// hop limit.
        /// </summary>
        private void PingDevicesTTL(DeviceInform[] defInfos, int segmentHopLimit)
        {
            int nDeviceCount = defInfos.Length;
            Hashtable objHashTable = new Hashtable();
            List<PingData> theConsolidatedList = new List<PingData>();

            for (var i = 0; i < nDeviceCount; ++i)
            {
                // Any nonzero return from IpValid counts as invalid. Such a device is kept out of
                // the ping list and gets a bad-parameter result.
                if (0 != CheckParam.IpValid(defInfos[i].IpAddrInfo.IpAddr, isSelfLimitFlag: true))
                {
                    if (defInfos[i].DeviceType == 0)
                    {
                        if (defInfos[i].UserSetupProperty != null)
                        {
                            defInfos[i].UserSetupProperty.DeviceStatus = SADeviceProperty.DeviceStates.Disable;
                        }
                    }
                    else
                    {
                        if (defInfos[i].UserSetupProperty != null)
                        {
                            defInfos[i].UserSetupProperty.DeviceStatus = SADeviceProperty.DeviceStates.Disable;
                        }
                    }
                    defInfos[i].Result = MakeDllRetCode((int)eErrClasses.ErrorPing, (int)eErrDetails.ErrorBadParameter);
                    continue;               // 以後の Ping処理 を は 行わない

                }
                // Same deduplication as PingDevices: one ping per distinct address, with the
                // result later shared by all devices at that address.
                if (!objHashTable.ContainsKey(defInfos[i].IpAddrInfo.IpAddr))
                {
                    PingData xPingData = new PingData(defInfos[i].IpAddrInfo.IpAddr);
                    xPingData.Param = defInfos[i];
                    theConsolidatedList.Add(xPingData);
                    objHashTable.Add(defInfos[i].IpAddrInfo.IpAddr, defInfos[i]);
                }
            }

            PingData[] thePingDataArray = theConsolidatedList.ToArray();
            // Same 3000 timeout argument as the plain ping, plus the hop limit.
            m_Icmp.PingTTL(ref thePingDataArray, 3000, segmentHopLimit);
            // Ping
            int nPingRetCode;
            Hashtable objPingResultHashTable = new Hashtable();
            foreach (var pingData in thePingDataArray)
            {
                if (200 == pingData.Result)
                {
                    // Ping成功
                    nPingRetCode = MakeDllRetCode((int)eErrClasses.Ok, (int)eErrDetails.Ok);
                }
                else
                {
                    // Ping失敗
                    nPingRetCode = MakeDllRetCode((int)eErrClasses.ErrorPing,
                                                    (int)eErrDetails.ErrorTimeout);
                }
                // Relies on the unique keys guaranteed by the deduplication loop.
                objPingResultHashTable.Add(pingData.IpAddr, nPingRetCode);
            }

            // Ping結果を各デバイス情報に通知
            SADeviceProperty pDeviceProperty = null;
            {
                SADeviceProperty.DeviceStates eDeviceState;
                foreach (var defInfo in defInfos)
                {
                    // Addresses rejected by IpValid were never put in the ping list, so they land
                    // here. They keep their ErrorBadParameter result and are marked Disable.
                    if (!objPingResultHashTable.ContainsKey(defInfo.IpAddrInfo.IpAddr))
                    {
                        // ハッシュテーブルに該当エントリーがない場合は Ping失敗にする
                        eDeviceState = SADeviceProperty.DeviceStates.Disable;
                    }
                    else
                    {
                        // The code is shared among every device with this address.
                        defInfo.Result = (int)objPingResultHashTable[defInfo.IpAddrInfo.IpAddr];
                        if (IsSuccess(defInfo.Result))
                        {
                            eDeviceState = SADeviceProperty.DeviceStates.Enable;
                        }
                        else
                        {
                            eDeviceState = SADeviceProperty.DeviceStates.Disable;
                        }
                    }

                    if (defInfo.UserSetupProperty != null)
                    {
                        pDeviceProperty = defInfo.UserSetupProperty;
                        pDeviceProperty.DeviceStatus = eDeviceState;
                    }
                }
            }
        }

        /// <summary>
        /// Example: ErrorPing (0x4656) with ErrorTimeout (0x4654) gives 0x46564654. Every class
        /// value defined here fits in 15 bits, so the packed code stays positive.
        /// </summary>
        private static int MakeDllRetCode(int nRetClass, int nRetDetail)
        {
            return (nRetClass << 16) | nRetDetail;
        }

        /// <summary>
        /// Only the class half decides success, so any detail paired with class Ok counts.
        /// DeviceInform's default Result of -1 gives class 0xFFFF, so it returns false.
        /// </summary>
        public static bool IsSuccess(int nRetCode)
        {
            if (((int)PingControl.eErrClasses.Ok == GetDllErrClass(nRetCode)))
            {
                return true;
            }
            return false;
        }

        private static int GetDllErrClass(int nRetCode)
        {
            // The int is widened to long before masking. For -1 the sign-extended bits give
            // 0xFFFF0000, and shifting right by 16 yields 0xFFFF rather than a negative number.
            return (int)((0xFFFF0000L & nRetCode) >> 16);
        }

        /// <summary>
        /// Joins the IPv4 address of every interface, in the order returned, with " / ". Two
        /// interfaces give "A / B". A failed lookup or zero interfaces gives an empty string.
        /// </summary>
        public static string GetPCIPv4AddrString()
        {
            NetworkInterfaceInfo[] pInfo = null;
            int iRet = Network.GetNetworkCardInfo(out pInfo);
            if (200 != iRet)
            {
                return string.Empty;
            }

            int netIfCount = pInfo.Length;
            System.Text.StringBuilder theSb = new System.Text.StringBuilder();
            if (1 <= netIfCount)
            {
                // The first address is appended without a separator so that " / " only appears
                // between entries.
                theSb.Append(ConvertIp.ToString(pInfo[0].IPv4Address));
            }
            for (int i = 1; i < netIfCount; ++i)
            {
                theSb.Append(" / " + ConvertIp.ToString(pInfo[i].IPv4Address));
            }

            return theSb.ToString();
        }
    }

    /// <summary>
    /// 機器情報
    /// </summary>
    public class DeviceInform
    {
        /// <summary>
        /// 機器の種別
        /// </summary>
        public int DeviceType
        {
            get
            {
                return m_nDeviceType;
            }
            set
            {
                m_nDeviceType = value;
            }
        }

        /// <summary>
        /// IPアドレス情報
        /// </summary>
        public InfoIpAddr IpAddrInfo
        {
            get
            {
                return (m_InfoIpAddr);
            }
            set
            {
                m_InfoIpAddr = value;
            }
        }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName
        {
            get
            {
                return (m_strUserName);
            }
            set
            {
                m_strUserName = value;
            }
        }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password
        {
            get
            {
                return (m_strPassword);
            }
            set
            {
                m_strPassword = value;
            }
        }

        /// <summary>
        /// 結果のエラーコード
        /// </summary>
        public int Result
        {
            get
            {
                return (m_nResult);
            }
            set
            {
                m_nResult = value;
            }
        }

        /// <summary>
        /// ユーザ設定情報
        /// </summary>
        public SADeviceProperty UserSetupProperty
        {
            get
            {
                return (m_UserSetupProperty);
            }
            set
            {
                m_UserSetupProperty = value;
            }
        }

        /// <summary>
        /// DeviceType is copied in from TargetDeviceInfo.DevType. The ping code only compares it
        /// with 0, and both branches of that check do the same thing.
        /// </summary>
        private int m_nDeviceType = 0;							// 機器種別
        /// <summary>
        /// Starts as a fresh InfoIpAddr, but the public ping methods replace it with one built from
        /// the caller's address.
        /// </summary>
        private InfoIpAddr m_InfoIpAddr = new InfoIpAddr();		// IP情報
        private string m_strUserName = null;					// ユーザーネーム
        private string m_strPassword = null;					// パスワード
        /// <summary>
        /// -1 means not yet set. IsSuccess treats it as a failure, since its class half is 0xFFFF.
        /// </summary>
        private int m_nResult = -1;                             // 実行結果
        /// <summary>
        /// Stays null unless a caller attaches one; while null, the ping code updates only Result
        /// and no device state.
        /// </summary>
        private SADeviceProperty m_UserSetupProperty = null;    // ユーザ設定情報
    }
}
