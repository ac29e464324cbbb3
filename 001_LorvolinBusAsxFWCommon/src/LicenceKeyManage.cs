/*
 * Keeps licence registration data in the Windows registry and caches it in memory: registration
 * keys, option entries, start date, installation info and an ID string. The constructor picks the
 * registry root, reads or creates the setup key, and seeds a placeholder main entry. GetRegistry
 * and GetRegistryDirect then refresh the cached fields from the registry. CreateRegistry writes
 * values chosen by a select code, and DeleteRegistry removes option entries. Every read and write
 * goes either in-process through ReadRegistryKey and WriteRegistryKey, or through an IPC proxy
 * object, depending on _local. _setupKey, _SoftwarePass and _registryAccessReady are shared by all
 * of these steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using Lorvolin.Bus.Asx.FW.Data;
using System.Management;
using System.Diagnostics;
using Lorvolin.Bus.Asx.FW.CommonDefinition.Models;
using Lorvolin.Bus.Asx.Logic.LicenceRemoteObject;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using Lorvolin.Bus.Asx.FW.Util.Converter;
using System.ServiceProcess;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// レジストキー管理
    /// </summary>
    public partial class LicenceKeyManage
    {
        /// 32bit OS用レジストパス
        private const string SOFTWARE_PASS_32BIT = @"SOFTWARE";
        /// 64bit OS用レジストパス
        private const string SOFTWARE_PASS_64BIT = @"SOFTWARE\Wow6432Node";
        
        /// <summary>
        /// Start date and setup key share this one subkey and differ by value name and key
        /// argument. CreateRegistry select 5 writes the value named START_DATE_USE_NAME, and select
        /// 6 writes the value named SETUP_KEY_USE_NAME.
        /// </summary>
        private const string START_DATE_USE_PASS = @"\fssk\diskmng\.4";
        /// <summary>
        /// Kept equal to START_DATE_USE_PASS, so the constructor's select 6 call and a select 5
        /// call both land under the same subkey below _SoftwarePass.
        /// </summary>
        private const string SETUP_KEY_USE_PASS = @"\fssk\diskmng\.4";

        /// <summary>
        /// Value name for the start date, paired with START_DATE_DECODE_KEY when CreateRegistry
        /// select 5 writes it.
        /// </summary>
        private const string START_DATE_USE_NAME = "num";
        /// <summary>
        /// Value name for the setup key, paired with SETUP_KEY_DECODE_KEY when CreateRegistry
        /// select 6 writes it.
        /// </summary>
        private const string SETUP_KEY_USE_NAME = "num1";

        /// <summary>
        /// Passed in the key argument position in place of _setupKey, so the start date value does
        /// not depend on which setup key is active.
        /// </summary>
        private const string START_DATE_DECODE_KEY = "4";
        /// <summary>
        /// Fixed key for the setup key value itself, used instead of _setupKey because that value
        /// is what holds the setup key.
        /// </summary>
        private const string SETUP_KEY_DECODE_KEY = "44";

        private const string INSTALL_INFO_KEY = "ASM300_Constant";
        private const string INSTALL_INFO_MODELCODE = "ProductCode";
        private const string INSTALL_INFO_DESTINATIONSCODE = "RegionType";
        //バージョンアップ用レジストに追加のみ（Ver.1.32 RME）
        private const string INSTALL_INFO_ENCRYPTEDVERSION_KEY_NAME = "EncryptedVersion";
        private const string INSTALL_INFO_PRODUCTCATEGORY_KEY_NAME = "ProductCategory";
        private const string MPRD_INFO_USE_PASS = @"\Lorvolin\ASM300";
        private const string MPRD_INFO_USE_PASS_AS2M00 = @"\Lorvolin\ASM200";
        private const string MPRD_INFO_USE_NAME = "CREATEID";

        /// <summary>
        /// ソフトウェアキー
        /// </summary>
        private string _SoftwarePass;

        /// <summary>
        /// 暗号化キー
        /// </summary>
        private string _setupKey;

        /// <summary>
        /// 生産レジストリパス
        /// </summary>
        private const string PRODUCT_TYPE_PASS_NO = @"\Marnosys";
        /// <summary>
        /// 日付レジストペス
        /// </summary>
        private const string PRODUCT_TYPE_PASS_DAY = @"\Lorvolin\ClientsInfo";
        
        /// <summary>
        /// Value name that CreateRegistry uses for the main entry when softCategory is the official
        /// or demo-for-update category.
        /// </summary>
        private const string MAIN_TYPE_NAME = "MAIN";
        /// <summary>
        /// Value name that CreateRegistry uses for the main entry when softCategory is demo,
        /// action-expert or dedicated, so those entries never overwrite MAIN.
        /// </summary>
        private const string MAIN_TYPE_NAME2 = "MAIN2";
        
        /// <summary>
        /// Prefix for numbered option values. CreateRegistry appends the running counter, giving
        /// names like OPTION1 and OPTION2.
        /// </summary>
        private const string OPTION_TYPE_NAME = "OPTION";
        /// <summary>
        /// Value name of the option counter, stored under PRODUCT_TYPE_PASS_DAY. CreateRegistry
        /// reads it to choose the next OPTION number and writes it back after a successful add.
        /// </summary>
        private const string OPTION_NUM_NAME = "NUM";
        /// <summary>
        /// Suffix that CreateRegistry appends to strSetting for select 0 and 2, so the stored text
        /// ends in "product".
        /// </summary>
        private const string PRODUCT_VALUE = "product";
        /// <summary>
        /// Suffix that CreateRegistry appends to strSetting for select 1 and 3, so the stored text
        /// ends in "demo".
        /// </summary>
        private const string DEMO_VALUE = "demo";

        /// <summary>
        /// HKEY_CURRENT_USER subkey that the constructor falls back to when the LICENCE_KEY value
        /// cannot be read.
        /// </summary>
        private const string SETUP_PASS = "Identities";
        /// <summary>
        /// Value name read under SETUP_PASS to obtain a setup key in the constructor's fallback
        /// path.
        /// </summary>
        private const string SETUP_NAME = "Default User ID";
        /// <summary>
        /// When _setupKey equals this string, GetRegistry and GetRegistryDirect try to replace it
        /// through GetSetupKey or GetSetupKeyDirect before reading anything else.
        /// </summary>
        private const string SETUP_DEFAULT_KEY = "as65";
        /// ソフトウェアＩＤ(ASM300)
        private const string SETUP_PRODUCT_ID = "3C8CACD6-24D2-428B-B85B-A698002803B8";
        /// <summary>
        /// Value name under PRODUCT_TYPE_PASS_NO holding the setup key. The constructor reads it
        /// first, and every CreateRegistry call writes it when it is absent.
        /// </summary>
        private const string LICENCE_KEY = "LicenceUserID";

        /************************************************/

        private InstallationInfo _instrallationInfo;

        /// <summary>
        /// Starts as DateTime.Now in the constructor and is replaced only when GetStartDate or
        /// GetStartDateDirect succeeds.
        /// </summary>
        private DateTime _startDate;
        /// <summary>
        /// GetRegistry compares the two characters at index 6 and 7 of this string with a two-digit
        /// destinations code, and regenerates it through CreateMPRIDInfo on a mismatch.
        /// </summary>
        private string _strMPRIDInfo;

        /// <summary>
        /// 拡張子正規
        /// </summary>
        private List<RegistKeyInfoMain> _lRegistKeyInfoMain;
        
        /// <summary>
        /// サンプル日数
        /// </summary>
        private const int SAMPLE_DAYS = 90;
        
        /// <summary>
        /// デモ DB用キー ASM200
        /// </summary>
        private const string DEMO_REGISTKEY_ASM200 = "0000001000000001";
        /// <summary>
        /// デモ DB用キー ASM20
        /// </summary>
        private const string DEMO_REGISTKEY_ASM20 = "0000002000000001";
        /// <summary>
        /// デモ DB用キー ASM300
        /// </summary>
        private const string DEMO_REGISTKEY_ASM300 = "0000001000000002";
        /// <summary>
        /// デモ DB用キー ASM30
        /// </summary>
        private const string DEMO_REGISTKEY_ASM30 = "0000002000000002";
        /// <summary>
        /// デモ DB用キー ASE202
        /// </summary>
        private const string DEMO_REGISTKEY_ASE202 = "0000003000000002";
        /// <summary>
        /// デモ DB用キー ASE203
        /// </summary>
        private const string DEMO_REGISTKEY_ASE203 = "0000003000000003";
        /// <summary>
        /// デモ DB用キー ASE204
        /// </summary>
        private const string DEMO_REGISTKEY_ASE204 = "0000003000000004";                
        /// <summary>
        /// デモ DB用キー ASE250
        /// </summary>
        private const string DEMO_REGISTKEY_ASE250 = "0000004000000050";

        /// <summary>
        /// デモ DB用キー
        /// </summary>
        private const string DEMO_REGISTKEY_ZENTELIX = "0000009000000001";

        /// <summary>
        /// Demo key constant with no summary, paired by name with DEMO_REGISTRATIONNO_FACESEARCH.
        /// </summary>
        private const string DEMO_REGISTKEY_FACESEARCH = "0000009000000009";

        /// <summary>
        /// デモ DB用キー ASE205
        /// </summary>
        private const string DEMO_REGISTKEY_ASE205 = "0000003000000005";

        /// <summary>
        /// デモ DB用キー HeatMap
        /// </summary>
        private const string DEMO_REGISTKEY_HEATMAP = "0000004000000001";

        /// <summary>
        /// Demo key constant with no summary, paired by name with DEMO_REGISTRATIONNO_POS.
        /// </summary>
        private const string DEMO_REGISTKEY_POS = "0000004000000002";

        /// <summary>
        /// デモ DB用キー Pin-Code
        /// </summary>
        private const string DEMO_REGISTKEY_ASE251 = "0000004000000051";

        /// <summary>
        /// デモ DB登録用登録番号 ASM200
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASM200 = "001000001000";
        /// <summary>
        /// デモ DB登録用登録番号 ASM20
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASM20 = "001000002000";
        /// <summary>
        /// デモ DB登録用登録番号 ASM300
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASM300 = "002000001000";
        /// <summary>
        /// デモ DB登録用登録番号 ASM30
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASM30 = "002000002000";
        /// <summary>
        /// デモ DB登録用登録番号 ASE202
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASE202 = "002000003000";
        /// <summary>
        /// デモ DB登録用登録番号 ASE203
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASE203 = "003000003000";
        /// <summary>
        /// デモ DB登録用登録番号 ASE204
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASE204 = "004000003000";
        /// <summary>
        /// デモ DB登録用登録番号 ASE250
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASE250 = "000000004500";

        /// <summary>
        /// デモ DB登録用登録番号
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ZENTELIX = "001000009000";
        /// <summary>
        /// デモ DB登録用登録番号 FaceSearchServer1000(For サンプル)
        /// </summary>
        private const string DEMO_REGISTRATIONNO_FACESEARCH = "009000009000";

        /// <summary>
        /// デモ DB登録用登録番号 ASE205
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASE205 = "005000003000";

        /// <summary>
        /// デモ DB登録用登録番号 HeatMap
        /// </summary>
        private const string DEMO_REGISTRATIONNO_HEATMAP = "001000004000";

        /// <summary>
        /// Demo registration number with no summary, paired by name with DEMO_REGISTKEY_POS.
        /// </summary>
        private const string DEMO_REGISTRATIONNO_POS = "002000004000";

        /// <summary>
        /// デモ DB登録用登録番号 Pin-Code
        /// </summary>
        private const string DEMO_REGISTRATIONNO_ASE251 = "001000004500";

        /// <summary>
        /// インスタンス
        /// </summary>
        private static LicenceKeyManage instance;
        
        /// <summary>
        /// 通常使用する拡張子の数
        /// </summary>
        private const int USUAL_EXTENSION_MAX = 4;
        
        /// <summary>
        /// 登録キー情報(オプション拡張子格納用)
        /// </summary>
        private List<RegistKeyInfoOption> _lRegistKeyInfoOption;

        /// <summary>
        /// レコーダ最大数
        /// </summary>
        private const int MAX_RECORDER = 100;
        /// <summary>
        /// カメラ最大数
        /// </summary>
        private const int MAX_CAMERA = 256;
        /// <summary>
        /// エンコーダ最大数
        /// </summary>
        private const int MAX_ENCORDER = 64;//256→64

        //ASM/VSM対応
        /// <summary>
        /// Network-Mic最大数
        /// </summary>
        private const int MAX_NETWORKMIC = 256;
        /// <summary>
        /// Created empty in the constructor and not filled by any method here.
        /// </summary>
        private List<int> _lASE203Code;

        /// <summary>
        /// ライセンスサービスへのリモートオブジェクト
        /// </summary>
        private LicenceRemoteObject msg;

        /// <summary>
        /// レジストリアクセス状態
        /// </summary>
        private bool _registryAccessReady;

        /// <summary>
        /// True sends every registry read and write through ReadRegistryKey and WriteRegistryKey in
        /// this process. False sends them through the msg proxy. The proxy is created only in the
        /// constructor, and only when this starts out false.
        /// </summary>
        private bool _local;

        /// <summary>
        /// File name kept beside BACKUP_FILE_PATH. The constructor builds the folder path without
        /// appending this name.
        /// </summary>
        private const string BACKUP_FILE_NAME = "SystemInfo.bin";
        /// <summary>
        /// Readonly, so it can be set only in the constructor, which sets it to the common
        /// application data folder followed by PRODUCT_TYPE_PASS_NO.
        /// </summary>
        private readonly string BACKUP_FILE_PATH;

        /// <summary>
        /// 登録値
        /// </summary>
        [DllImport("Fw.RegHide.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RegHideCreate([MarshalAs(UnmanagedType.LPWStr)] string pass);
        /// <summary>
        /// 登録値
        /// </summary>
        [DllImport("Fw.RegHide.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr RegHideOpen([MarshalAs(UnmanagedType.LPWStr)] string pass);
        /// <summary>
        /// 登録値
        /// </summary>
        [DllImport("Fw.RegHide.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RegHideSet(IntPtr handl, [MarshalAs(UnmanagedType.LPWStr)] string Value, [MarshalAs(UnmanagedType.LPWStr)] string ValueKey);
        /// <summary>
        /// 登録値
        /// </summary>
        [DllImport("Fw.RegHide.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RegHideQuery(IntPtr handl, [MarshalAs(UnmanagedType.LPWStr)] string Value, StringBuilder ValueKey);
        /// <summary>
        /// 登録値
        /// </summary>
        [DllImport("Fw.RegHide.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RegHideDeleteValue(IntPtr handl, [MarshalAs(UnmanagedType.LPWStr)] string Value);

        /// <summary>
        /// プロパティ
        /// </summary>
        public InstallationInfo InstallationInfo
        {
            get { return _instrallationInfo; }
            set { _instrallationInfo = value; }
        }
        
        /// <summary>
        /// プロパティ
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        
        /// <summary>
        /// プロパティ
        /// </summary>
        public string MPRIDInfo
        {
            get { return _strMPRIDInfo; }
            set { _strMPRIDInfo = value; }
        }
        
        /// <summary>
        /// プロパティ
        /// </summary>
        public List<RegistKeyInfoMain> RegistKeyInfoMain
        {
            // GetRegistry replaces this list with a newly built one when the read succeeds. A
            // caller holding the old list reference will not see the refreshed entries.
            get { return _lRegistKeyInfoMain; }
            set { _lRegistKeyInfoMain = value; }
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        public RegistKeyInfoMain RegistKeyInfoMainRegisted
        {
            get
            {
                // Returns the first entry marked as existing whose SoftCategory is neither
                // official nor demo-for-update. For example, with entries [official, demo], the
                // demo entry is returned.
                foreach (RegistKeyInfoMain iteam in _lRegistKeyInfoMain)
                {
                    if (iteam.RegistrationExistence == LicenceRegistrationExistence.REGIST_EXISTENCE_EXIST && iteam.SoftCategory != (int)eSoftCategory.SOFT_CATEGORY_OFFICIAL && iteam.SoftCategory != (int)eSoftCategory.SOFT_CATEGORY_DEMO_FOR_UPDATE)
                    {
                        return iteam;
                    }
                }
                // When nothing matches, a new default RegistKeyInfoMain is returned instead of
                // null, so callers can read its fields without a null check.
                return new RegistKeyInfoMain();
            }
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        public List<RegistKeyInfoOption> RegistKeyInfoOption
        {
            get { return _lRegistKeyInfoOption; }
            set { _lRegistKeyInfoOption = value; }
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        public bool RegistryAccessReady
        {
            // Read-only. Each registry write attempt in CreateRegistry sets it to true on success
            // or false on an exception, and the constructor's catch sets it to false.
            get { return _registryAccessReady; }
        }

        /// <summary>
        /// LicenceKeyManage使用時に、Asパッケージプロセスにアクセスするか判別
        /// </summary>
        public bool Local
        {
            // Changing this after construction reroutes later calls. It does not create the IPC
            // proxy, which the constructor builds only when local is false.
            set { _local = value; }
            get { return _local; }
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        public static LicenceKeyManage Instance
        {
            get
            {
                // Instance and InstanceDirect share one field, so whichever runs first fixes the
                // mode. Instance builds a remote-mode object, InstanceDirect builds a local one,
                // and a later call to the other returns the same object unchanged.
                if (instance == null)
                {
                    instance = new LicenceKeyManage();
                }
                return instance;
            }
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        public static LicenceKeyManage InstanceDirect
        {
            get
            {
                // Same lazy creation as Instance, but with local set to true, so the singleton
                // reaches the registry in-process and never builds the IPC proxy.
                if (instance == null)
                {
                    instance = new LicenceKeyManage(true);
                }
                return instance;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LicenceKeyManage(bool local = false)
        {
            // Lists and strings are given non-null values first, so later steps such as the setup
            // key checks and the placeholder Add can run even if registry access fails.
            _SoftwarePass = string.Empty;
            _lRegistKeyInfoMain = new List<RegistKeyInfoMain>();
            _lRegistKeyInfoOption = new List<RegistKeyInfoOption>();
            _lASE203Code = new List<int>();
            _setupKey = "";

            //差分アップデート機能の実装
            BACKUP_FILE_PATH = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PRODUCT_TYPE_PASS_NO;

            // Must be stored before the branches below, because every later read and write checks
            // _local to choose between the proxy and direct registry access.
            _local = local;

            if (!_local)
            {
                // The default IpcClientChannel is named "ipc client", and registering a second
                // channel with that name throws. This check lets more than one instance be
                // constructed in the same application domain.
                if (ChannelServices.GetChannel("ipc client") == null)
                {
                    ChannelServices.RegisterChannel(new IpcClientChannel(), true);
                }
                // Activator.GetObject returns a proxy without contacting the server, so a missing
                // server shows up only as an exception on the first ReadKey or Call.
                msg = (LicenceRemoteObject)Activator.GetObject(typeof(LicenceRemoteObject), @"ipc://licenceReg/message");
            }

            //ソフトウェアキー取得
            if (Check64bitOs())
            {
                _SoftwarePass = SOFTWARE_PASS_64BIT;
                // 64bit OsのレジストリはSOFTWAREの下にWOW6432Nodeキーが追加され、all usersのKEYはSoftwareフォルダ直下ではなくWOW6432Nodeの下に存在する
                // WOW6432Nodeの下（\SOFTWARE\Wow6432Node）からアクションエクスプローラーのパス「\SOFTWARE\Lorvolin\ASM300」を探すので64bitOSではSOFTWARE_PASS_64BITとして「\SOFTWARE\Wow6432Node」を設定
            }
            else
            {
                _SoftwarePass = SOFTWARE_PASS_32BIT;
            }

            //id
            RegistryKey rk = null;
            try
            {
                // Stays false if the read fails, which sends control to the HKEY_CURRENT_USER
                // fallback below.
                bool rtnReadKey = false;
                if (!_local)
                {
                    // The proxy's ReadKey takes the same arguments as ReadRegistryKey: path, value
                    // name, key, output reference and flag. An empty key is used here because the
                    // LICENCE_KEY value is written with an empty key at the end of CreateRegistry.
                    rtnReadKey = msg.ReadKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, LICENCE_KEY, "", ref _setupKey, true);
                }
                else
                {
                    rtnReadKey = ReadRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, LICENCE_KEY, "", ref _setupKey, true);
                }

                // Reached when the LICENCE_KEY value is missing, typically on a first run before
                // CreateRegistry has stored it.
                if (!rtnReadKey)
                {
                    // OpenSubKey returns null when the subkey is absent. GetValue then throws, the
                    // catch below runs, and the later empty check sets SETUP_PRODUCT_ID as the
                    // key.
                    rk = Registry.CurrentUser.OpenSubKey(SETUP_PASS);
                    _setupKey = (string)rk.GetValue(SETUP_NAME);
                    APLogLib.APLog.Print(COMMANDNAME, APLogLib.APLog.LogLevel.Debug, "LicenceKeyManage() _setupKey取得成功(CurrentUser)");
                    // Handles a subkey that exists but has no value or an empty one: the fixed
                    // product ID is used as the setup key.
                    if (string.IsNullOrEmpty(_setupKey))
                    {
                        _setupKey = SETUP_PRODUCT_ID;
                        APLogLib.APLog.Print(COMMANDNAME, APLogLib.APLog.LogLevel.Debug, "LicenceKeyManage() _setupKey:default");
                    }
                    // DateTime(0) is the sentinel that CreateRegistry treats as "no fixed date".
                    // Select 6 does not write a date, so the value has no effect here.
                    DateTime startDate = new DateTime(0);
                    // Select 6 stores the setup key. Because CreateRegistry always ends by writing
                    // LICENCE_KEY when it is missing, the next construction finds the key at the
                    // first read and skips this fallback.
                    CreateRegistry(_setupKey, 6, startDate);
                }
            }
            catch
            {
                // Marks registry access as unavailable. GetRegistry checks this flag and returns
                // early.
                _registryAccessReady = false;
                APLogLib.APLog.Print(COMMANDNAME, APLogLib.APLog.LogLevel.Debug, "LicenceKeyManage() _setupKey取得失敗");
            }

            // Applies the fixed product ID when both the registry read and the fallback left the
            // key null or empty, including after an exception.
            if (string.IsNullOrEmpty(_setupKey))
            {
                _setupKey = SETUP_PRODUCT_ID;
            }

            // Empty strings and -1 mark installation fields as not yet read. GetRegistry
            // overwrites them only when the matching read succeeds.
            _instrallationInfo.EncryptedVersion = string.Empty;
            _instrallationInfo.ProductCategory = string.Empty;
            _instrallationInfo.ModelCode = string.Empty;
            _instrallationInfo.DestinationsCode = -1;
            _startDate = DateTime.Now;
            _strMPRIDInfo = string.Empty;

            // Seeds one all-zero placeholder, so _lRegistKeyInfoMain[0] exists before GetRegistry
            // runs. GetRegistry clears or replaces this list, which removes the placeholder.
            RegistKeyInfoMain regKeyMainTmp = new RegistKeyInfoMain();
            regKeyMainTmp.RegistKey = "0000000000000000";
            regKeyMainTmp.RegistrationNo = "000000000000";
            regKeyMainTmp.ProductNo = "";
            regKeyMainTmp.Category = 0;
            regKeyMainTmp.SoftCategory = 0;
            // -1 matches the unread DestinationsCode set above.
            regKeyMainTmp.Destinations = -1;
            regKeyMainTmp.RegistrationDate = DateTime.Now;
            regKeyMainTmp.RegistrationExistence = 0;
            _lRegistKeyInfoMain.Add(regKeyMainTmp);
        }

        /// <summary>
        /// レジストキー取得
        /// </summary>
        public void GetRegistry()
        {
            try
            {
                // The setup key is looked up again only while it still equals SETUP_DEFAULT_KEY.
                // Otherwise the key set in the constructor is kept.
                if (_setupKey == SETUP_DEFAULT_KEY)
                {
                    string strtmp = null;
                    if (GetSetupKey(ref strtmp))//レジストリキー値取得
                    {
                        _setupKey = strtmp;
                    }
                    // Reads the flag through Instance, not this object. If no singleton exists
                    // yet, Instance first constructs one in remote mode.
                    if (!Instance.RegistryAccessReady)
                    {
                        return;
                    }
                }

                //標準情報再取得
                //使用開始日初期化
                DateTime time = DateTime.Now;
                //インストール情報初期化
                InstallationInfo gInsInfo = new InstallationInfo();
                //MPRIDINfo初期化
                string strInfo = string.Empty;
                //登録日再取得
                List<RegistKeyInfoMain> gRegistKeyInfoMain = new List<RegistKeyInfoMain>();
                //オプション登録　再取得
                List<RegistKeyInfoOption> gRegistKeyInfoOption = new List<RegistKeyInfoOption>();

                //使用開始日取得
                if (GetStartDate(ref time))
                {
                    _startDate = time;
                }

                // Unlike the first check, this guard and each one after it test instance for null
                // first, so none of them creates a singleton. Each stops the refresh as soon as a
                // step has left registry access unavailable.
                if ((instance != null) && !Instance.RegistryAccessReady)
                {
                    return;
                }

                //インストール情報取得
                if (GetInstallationInfoFromRegstry(ref gInsInfo))
                {
                    _instrallationInfo.ModelCode = gInsInfo.ModelCode;
                    _instrallationInfo.DestinationsCode = gInsInfo.DestinationsCode;
                }

                if ((instance != null) && !Instance.RegistryAccessReady)
                {
                    return;
                }

                //インストール情報取得
                //バージョンアップ情報情報取得(Ver.1.32 RME)
                if (GetInstallationInfoFromXml(ref gInsInfo))//サンプル版でのアップグレードを可能に
                {
                    _instrallationInfo.EncryptedVersion = gInsInfo.EncryptedVersion;
                    _instrallationInfo.ProductCategory = gInsInfo.ProductCategory;
                }

                if ((instance != null) && !Instance.RegistryAccessReady)
                {
                    return;
                }

                //インストール情報取得
                if (GetMPRIDInfo(ref strInfo))
                {
                    _strMPRIDInfo = strInfo;
                }
                else
                {
                    //既存環境へのアップグレード時MPRIDINFOにアップグレード適応商品が追加されない場合がある件に対応
                    CreateMPRIDInfo();
                    if (GetMPRIDInfo(ref strInfo))
                    {
                        _strMPRIDInfo = strInfo;
                    }
                }

                if ((instance != null) && !Instance.RegistryAccessReady)
                {
                    return;
                }

                // A failed read clears the list instead of keeping old entries, so
                // RegistKeyInfoMainRegisted then returns an empty default entry.
                if (GetRegistKeyInfoMain(ref gRegistKeyInfoMain))
                {
                    _lRegistKeyInfoMain = gRegistKeyInfoMain;
                }
                else
                {
                    _lRegistKeyInfoMain.Clear();
                }

                if ((instance != null) && !Instance.RegistryAccessReady)
                {
                    return;
                }
                //差分アップでデモから正規になったときにMPRIDInfoが書き換わるようチェックを追加

                if (_lRegistKeyInfoMain.Count == 0)
                {
                    // Substring(6, 2) needs _strMPRIDInfo to hold at least eight characters, and
                    // any exception ends the refresh in the empty catch below.
                    string gRegistKeyInfoMainCheck = _strMPRIDInfo.Substring(6, 2); //MPRIDInfoから商品コードを切取る
                    string regionTypeCheck = _instrallationInfo.DestinationsCode.ToString("D2");
                    if (!gRegistKeyInfoMainCheck.Equals(regionTypeCheck))
                    {
                        CreateMPRIDInfo();
                        if (GetMPRIDInfo(ref strInfo))
                        {
                            _strMPRIDInfo = strInfo;
                        }
                    }
                }

                //商品コードのチェックもここで行う
                if (_lRegistKeyInfoMain.Count > 0)
                {
                    string gRegistKeyInfoMainCheck2 = _strMPRIDInfo.Substring(6, 2); //MPRIDInfoから商品コードを切取る
                    string regionTypeCheck2;
                    RegistKeyInfoMain registKeyInfo = _lRegistKeyInfoMain[0];
                    regionTypeCheck2 = registKeyInfo.Destinations.ToString("D2");
                    if ((_lRegistKeyInfoMain[0].Category == (int)eCategory.CATEGORY_DEMO) && (!gRegistKeyInfoMainCheck2.Equals(regionTypeCheck2)))
                    {
                        CreateMPRIDInfo();
                        if (GetMPRIDInfo(ref strInfo))
                        {
                            _strMPRIDInfo = strInfo;
                        }
                    }
                }


                // Options are read last, so a guard return above leaves the option list as it was
                // before the call.
                if (GetRegistKeyInfoOption(ref gRegistKeyInfoOption))
                {
                    _lRegistKeyInfoOption = gRegistKeyInfoOption;
                }
                else
                {
                    _lRegistKeyInfoOption.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// レジストキー取得
        /// </summary>
        public void GetRegistryDirect(bool flag = false)
        {
            try
            {

                // When flag is true, the LICENCE_KEY value is read in-process, even if _local is
                // false. On success this overwrites _setupKey before the default-key check.
                if (flag)
                {
                    //id
                    ReadRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, LICENCE_KEY, "", ref _setupKey, true);
                }

                // The direct variant has no RegistryAccessReady guards and does no MPRID
                // regeneration. Every step runs, and each failed read simply keeps the previous
                // field value.
                if (_setupKey == SETUP_DEFAULT_KEY)
                {
                    string strtmp = null;
                    if (GetSetupKeyDirect(ref strtmp))//レジストリキー値取得
                    {
                        _setupKey = strtmp;
                    }
                }

                //標準情報再取得
                //使用開始日初期化
                DateTime time = DateTime.Now;
                //インストール情報初期化
                InstallationInfo gInsInfo = new InstallationInfo();
                //MPRIDINfo初期化
                string strInfo = string.Empty;
                //登録日再取得
                List<RegistKeyInfoMain> gRegistKeyInfoMain = new List<RegistKeyInfoMain>();

                //オプション登録　再取得
                List<RegistKeyInfoOption> gRegistKeyInfoOption = new List<RegistKeyInfoOption>();

                //使用開始日取得
                if (GetStartDateDirect(ref time))
                {
                    _startDate = time;
                }

                //インストール情報取得
                if (GetInstallationInfoFromRegstryDirect(ref gInsInfo))
                {
                    _instrallationInfo.ModelCode = gInsInfo.ModelCode;
                    _instrallationInfo.DestinationsCode = gInsInfo.DestinationsCode;
                }

                //インストール情報取得
                //バージョンアップ情報情報取得(Ver.1.32 RME)
                if (GetInstallationInfoFromXml(ref gInsInfo))//サンプル版でのアップグレードを可能に
                {
                    _instrallationInfo.EncryptedVersion = gInsInfo.EncryptedVersion;
                    _instrallationInfo.ProductCategory = gInsInfo.ProductCategory;
                }
                //インストール情報取得
                if (GetMPRIDInfoDirect(ref strInfo))
                {
                    _strMPRIDInfo = strInfo;
                }

                // As in GetRegistry, a failed read empties the list rather than keeping stale
                // entries.
                if (GetRegistKeyInfoMainDirect(ref gRegistKeyInfoMain))
                {
                    _lRegistKeyInfoMain = gRegistKeyInfoMain;
                }
                else
                {
                    _lRegistKeyInfoMain.Clear();
                }

                // A successful read replaces the list object. A failure clears the existing list
                // in place.
                if (GetRegistKeyInfoOptionDirect(ref gRegistKeyInfoOption))
                {
                    _lRegistKeyInfoOption = gRegistKeyInfoOption;
                }
                else
                {
                    _lRegistKeyInfoOption.Clear();
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// レジストキー作成(登録日固定)
        /// </summary>
        /// <param name="strSetting">文字列</param>
        /// <param name="select"></param>
        /// <param name="registrationDate">登録日</param>
        /// <returns>true:成功  false:失敗</returns>
        public bool CreateRegistry(string strSetting, int select, DateTime registrationDate)
        {
            // SoftCategory指定なしの場合は正規版として登録する.
            return CreateRegistry(strSetting, select, (int)eSoftCategory.SOFT_CATEGORY_OFFICIAL, registrationDate);
        }

        /// <summary>
        /// レジストキー作成
        /// </summary>
        /// <param name="strSetting">文字列</param>
        /// <param name="select"></param>
        /// <param name="softCategory">ソフト区分</param>
        /// <param name="registrationDate">登録日</param>
        /// <returns>true:成功  false:失敗</returns>
        public bool CreateRegistry(string strSetting, int select, int softCategory, DateTime registrationDate)
        {
            // Holds the result of the most recent write inside the chosen select branch, and is
            // what the method returns.
            bool ret = false;
            bool option_flg = false;

            string id = string.Empty;
            // Maps the soft category to a value name. Categories 1 and 2 use MAIN, categories 3 to
            // 5 use MAIN2. For example, softCategory 3 with select 0 writes the MAIN2 value.
            switch (softCategory)
            {
                // SoftCategory=1:正規版, SoftCategory=2:正規後のデモ版 は同じMAIN
                case (int)eSoftCategory.SOFT_CATEGORY_OFFICIAL:
                case (int)eSoftCategory.SOFT_CATEGORY_DEMO_FOR_UPDATE:
                    id = MAIN_TYPE_NAME;
                    break;
                // SoftCategory=3:通常のデモ版, SoftCategory=4:アクションエキスパート（汎用）, SoftCategory=5:アクションエキスパート（専用）で同じMAIN2
                case (int)eSoftCategory.SOFT_CATEGORY_DEMO:
                case (int)eSoftCategory.SOFT_CATEGORY_ACTION_EXPERT:
                case (int)eSoftCategory.SOFT_CATEGORY_DEDICATED:
                    id = MAIN_TYPE_NAME2;
                    break;
                // An unknown category returns before any write, so the LICENCE_KEY step at the end
                // does not run either.
                default:
                    return false;
            }

            // Select codes: 0 product main, 1 demo main, 2 product option, 3 demo option, 4 option
            // counter, 5 start date, 6 setup key. Any other value writes nothing but still runs
            // the LICENCE_KEY step below.
            switch (select)
            {
                case 0:
                case 1:
                    // product
                    if (select == 0)
                    {
                        try
                        {
                            if (!_local)
                            {
                                // The proxy's Call takes the same arguments as WriteRegistryKey:
                                // path, value name, value, key and flag. Here it stores strSetting
                                // followed by "product" under the value name picked from
                                // softCategory.
                                ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_NO, id, strSetting + PRODUCT_VALUE, _setupKey, true);
                            }
                            else
                            {
                                ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, id, strSetting + PRODUCT_VALUE, _setupKey, true);
                            }
                            //登録状態を保存
                            _registryAccessReady = true;
                        }
                        catch (Exception ex)
                        {
                            // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                            // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                            // は、実装側では対応が難しい問題なため対応なし
                            _registryAccessReady = false;
                            // The exception is only printed. ret stays false, so the date write
                            // below is skipped.
                            Console.WriteLine(ex.Message);
                        }
                    }
                    else
                    {
                        try
                        {
                            if (!_local)
                            {
                                // Same as the select 0 branch, but the stored text ends in "demo".
                                ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_NO, id, strSetting + DEMO_VALUE, _setupKey, true);
                            }
                            else
                            {
                                ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, id, strSetting + DEMO_VALUE, _setupKey, true);
                            }
                            _registryAccessReady = true;
                        }
                        catch (Exception ex)
                        {
                            // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                            // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                            // は、実装側では対応が難しい問題なため対応なし
                            _registryAccessReady = false;
                            Console.WriteLine(ex.Message);
                        }
                    }

                    // The registration date is written only when the main value write succeeded,
                    // so a date never exists without its entry.
                    if (ret == true)
                    {
                        // ClientsInfo
                        // 登録日固定を可能とする
                        if (registrationDate.CompareTo(new DateTime(0)) == 0)
                        {
                            try
                            {
                                if (!_local)
                                {
                                    // The "s" format is the sortable ISO-like pattern, for example
                                    // 2000-01-02T03:04:05, and the value goes under
                                    // PRODUCT_TYPE_PASS_DAY with the same value name as the main
                                    // entry.
                                    ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, id, DateTime.Now.ToString("s"), _setupKey, true);
                                }
                                else
                                {
                                    ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, id, DateTime.Now.ToString("s"), _setupKey, true);
                                }
                                _registryAccessReady = true;
                            }
                            catch (Exception ex)
                            {
                                // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                // は、実装側では対応が難しい問題なため対応なし
                                _registryAccessReady = false;
                                Console.WriteLine(ex.Message);
                            }
                        }
                        else
                        {
                            try
                            {

                                if (!_local)
                                {
                                    // Stores the caller's fixed date in the same "s" format and
                                    // under the same value name as the current-time branch.
                                    ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, id, registrationDate.ToString("s"), _setupKey, true);
                                }
                                else
                                {
                                    ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, id, registrationDate.ToString("s"), _setupKey, true);
                                }
                                _registryAccessReady = true;
                            }
                            catch (Exception ex)
                            {
                                // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                // は、実装側では対応が難しい問題なため対応なし
                                _registryAccessReady = false;
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }

                    break;

                case 2:
                case 3:
                    // product
                    int iNum = 0;
                    int tempNum = 0;
                    string numKey = string.Empty;
                    try
                    {
                        if (!_local)
                        {
                            // Reads the current option count from PRODUCT_TYPE_PASS_DAY, using
                            // _setupKey as the key argument just as the counter write does.
                            option_flg = msg.ReadKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_NUM_NAME, _setupKey, ref numKey, true);
                        }
                        else
                        {
                            option_flg = ReadRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_NUM_NAME, _setupKey, ref numKey, true);
                        }
                        _registryAccessReady = true;
                        if (option_flg)
                        {
                            // A counter that reads as empty leaves iNum at 0. Nothing is written
                            // in that case, and the method returns false.
                            if (!string.IsNullOrEmpty(numKey))
                            {
                                // Parseだとnumberが取得できなかった場合のエラーハンドリングができない。
                                if (!int.TryParse(numKey, out tempNum))
                                {
                                    tempNum = 0;
                                    APLogLib.APLog.Print(COMMANDNAME, APLogLib.APLog.LogLevel.Debug, "myLicenceKeyManage():int.TryParse:failed");
                                }
                                iNum = tempNum;
                                // The next slot is one past the stored count. For example, a NUM
                                // of "2" gives iNum 3, so OPTION3 is written and NUM becomes "3".
                                iNum++;
                                if (select == 2)
                                {
                                    try
                                    {
                                        if (!_local)
                                        {
                                            // Stores strSetting followed by "product" under OPTION
                                            // plus iNum, in the PRODUCT_TYPE_PASS_NO area, beside
                                            // the main entries.
                                            ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + PRODUCT_VALUE, _setupKey, true);
                                        }
                                        else
                                        {
                                            ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + PRODUCT_VALUE, _setupKey, true);
                                        }
                                        _registryAccessReady = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                        // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                        // は、実装側では対応が難しい問題なため対応なし
                                        _registryAccessReady = false;
                                        Console.WriteLine(ex.Message);
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        if (!_local)
                                        {
                                            ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + DEMO_VALUE, _setupKey, true);
                                        }
                                        else
                                        {
                                            ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + DEMO_VALUE, _setupKey, true);
                                        }
                                        _registryAccessReady = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                        // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                        // は、実装側では対応が難しい問題なため対応なし
                                        _registryAccessReady = false;
                                        Console.WriteLine(ex.Message);
                                    }
                                }
                                // The option date is written only after the option value succeeds.
                                // It uses the current time and the same OPTION name under
                                // PRODUCT_TYPE_PASS_DAY.
                                if (ret == true)
                                {
                                    // Options
                                    try
                                    {
                                        if (!_local)
                                        {
                                            ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_TYPE_NAME + iNum, DateTime.Now.ToString("s"), _setupKey, true);
                                        }
                                        else
                                        {
                                            ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_TYPE_NAME + iNum, DateTime.Now.ToString("s"), _setupKey, true);
                                        }
                                        _registryAccessReady = true;
                                    }
                                    catch (Exception ex)
                                    {
                                        // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                        // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                        // は、実装側では対応が難しい問題なため対応なし
                                        _registryAccessReady = false;
                                        Console.WriteLine(ex.Message);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A failed counter read means no options are recorded yet, so
                            // numbering starts at OPTION1 and NUM becomes "1".
                            iNum = 1;
                            if (select == 2)
                            {
                                try
                                {
                                    if (!_local)
                                    {
                                        ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + PRODUCT_VALUE, _setupKey, true);
                                    }
                                    else
                                    {
                                        ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + PRODUCT_VALUE, _setupKey, true);
                                    }
                                    _registryAccessReady = true;
                                }
                                catch (Exception ex)
                                {
                                    // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                    // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                    // は、実装側では対応が難しい問題なため対応なし
                                    _registryAccessReady = false;
                                    Console.WriteLine(ex.Message);
                                }
                            }
                            else
                            {
                                try
                                {
                                    if (!_local)
                                    {
                                        ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + DEMO_VALUE, _setupKey, true);
                                    }
                                    else
                                    {
                                        ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + iNum, strSetting + DEMO_VALUE, _setupKey, true);
                                    }
                                    _registryAccessReady = true;
                                }
                                catch (Exception ex)
                                {
                                    // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                    // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                    // は、実装側では対応が難しい問題なため対応なし
                                    _registryAccessReady = false;
                                    Console.WriteLine(ex.Message);
                                }
                            }
                            if (ret == true)
                            {
                                // Options
                                try
                                {
                                    if (!_local)
                                    {
                                        ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_TYPE_NAME + iNum, DateTime.Now.ToString("s"), _setupKey, true);
                                    }
                                    else
                                    {
                                        ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_TYPE_NAME + iNum, DateTime.Now.ToString("s"), _setupKey, true);
                                    }
                                    _registryAccessReady = true;
                                }
                                catch (Exception ex)
                                {
                                    // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                    // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                    // は、実装側では対応が難しい問題なため対応なし
                                    _registryAccessReady = false;
                                    Console.WriteLine(ex.Message);
                                }
                            }
                        }
                        // ret here reflects the date write, so NUM advances only when both the
                        // option value and its date succeeded. If the date write fails, the next
                        // add reuses the same slot number.
                        if (iNum != 0 && ret == true)
                        {
                            try
                            {
                                // Options NUM
                                if (!_local)
                                {
                                    // Stores the new count as plain decimal text, the same form
                                    // the counter read above parses.
                                    ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_NUM_NAME, iNum.ToString(), _setupKey, true);
                                }
                                else
                                {
                                    ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_NUM_NAME, iNum.ToString(), _setupKey, true);
                                }
                                _registryAccessReady = true;
                            }
                            catch (Exception ex)
                            {
                                // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                                // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                                // は、実装側では対応が難しい問題なため対応なし
                                _registryAccessReady = false;
                                Console.WriteLine(ex.Message);
                            }
                        }
                    }
                    catch
                    {
                        // Inner catches already handle write exceptions, so this one is reached by
                        // exceptions from the counter read.
                        _registryAccessReady = false;
                    }
                    break;

                // Writes strSetting verbatim as the option counter, with no parsing or range
                // check. The next option add continues numbering from this value.
                case 4:
                    // Options NUM
                    try
                    {
                        if (!_local)
                        {
                            ret = msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_NUM_NAME, strSetting, _setupKey, true);
                        }
                        else
                        {
                            ret = WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_NUM_NAME, strSetting, _setupKey, true);
                        }
                        _registryAccessReady = true;
                    }
                    catch (Exception ex)
                    {
                        // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                        // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                        // は、実装側では対応が難しい問題なため対応なし
                        _registryAccessReady = false;
                        Console.WriteLine(ex.Message);
                    }
                    break;

                // The start date value is written with START_DATE_DECODE_KEY, not _setupKey, so it
                // can be read back without the setup key.
                case 5:
                    // 始期日(使用開始日)
                    try
                    {

                        if (!_local)
                        {
                            ret = msg.Call(_SoftwarePass + START_DATE_USE_PASS, START_DATE_USE_NAME, strSetting, START_DATE_DECODE_KEY, true);
                        }
                        else
                        {
                            ret = WriteRegistryKey(_SoftwarePass + START_DATE_USE_PASS, START_DATE_USE_NAME, strSetting, START_DATE_DECODE_KEY, true);
                        }
                        _registryAccessReady = true;
                    }
                    catch (Exception ex)
                    {
                        // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                        // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                        // は、実装側では対応が難しい問題なため対応なし
                        _registryAccessReady = false;
                        Console.WriteLine(ex.Message);
                    }
                    break;

                // The setup key is written with its own fixed key, because _setupKey is the value
                // being stored. The constructor's fallback path uses this branch.
                case 6:
                    // ID
                    try
                    {

                        if (!_local)
                        {
                            ret = msg.Call(_SoftwarePass + SETUP_KEY_USE_PASS, SETUP_KEY_USE_NAME, strSetting, SETUP_KEY_DECODE_KEY, true);
                        }
                        else
                        {
                            ret = WriteRegistryKey(_SoftwarePass + SETUP_KEY_USE_PASS, SETUP_KEY_USE_NAME, strSetting, SETUP_KEY_DECODE_KEY, true);
                        }
                        _registryAccessReady = true;
                    }
                    catch (Exception ex)
                    {
                        // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                        // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                        // は、実装側では対応が難しい問題なため対応なし
                        _registryAccessReady = false;
                        Console.WriteLine(ex.Message);
                    }
                    break;

                default:
                    // Unknown select codes return false, but they still fall through to the
                    // LICENCE_KEY step below.
                    ret = false;
                    break;
            }

            //1.36の再インストール対応
            string strID = "";
            // Runs after every select branch. If the LICENCE_KEY value is absent, it stores the
            // current _setupKey with an empty key, which the constructor's first read then finds.
            try
            {
                if (!_local)
                {
                    // The value is written only when the read fails. An existing LICENCE_KEY value
                    // is never replaced, even when _setupKey has changed.
                    if (!msg.ReadKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, LICENCE_KEY, "", ref strID, true))
                    {
                        //SysLog対応のためWriteRegistryKeyを追加
                        msg.Call(_SoftwarePass + PRODUCT_TYPE_PASS_NO, LICENCE_KEY, _setupKey, "", true);
                    }
                }
                else
                {
                    if (!ReadRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, LICENCE_KEY, "", ref strID, true))
                    {
                        //SysLog対応のためWriteRegistryKeyを追加
                        WriteRegistryKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, LICENCE_KEY, _setupKey, "", true);
                        APLogLib.APLog.Print(COMMANDNAME, APLogLib.APLog.LogLevel.Debug, "LicenceKeyManage(CreateRegistry):WriteReigstryKey(LICENCE_KEY) ");
                    }
                }
                //登録状態を保存
                _registryAccessReady = true;
            }
            catch (Exception ex)
            {
                // A failure here sets the flag to false even when the earlier write succeeded. The
                // returned ret is not changed.
                APLogLib.APLog.Print(COMMANDNAME, APLogLib.APLog.LogLevel.Debug, "LicenceKeyManage():WriteReigstryKey(LICENCE_KEY) " + ex.ToString());
                // リモートで使用できるオブジェクト「Lorvolin.Bus.Asx.Logic.LicenceRemoteObject.LicenceRemoteObject」は、
                // 見つかりません。つまり、サーバーに登録されている明示的な WKO メソッドはありません。
                // は、実装側では対応が難しい問題なため対応なし
                _registryAccessReady = false;
                Console.WriteLine(ex.Message);
            }

            // The result covers the select branch alone. The outcome of the LICENCE_KEY step shows
            // only through RegistryAccessReady.
            return ret;
        }

        /// <summary>
        /// レジストキー削除
        /// </summary>
        /// <param name="strSetting">文字列</param>
        /// <param name="date">拡張子日</param>
        /// <param name="select"></param>
        /// <returns></returns>
        public bool DeleteRegistry(string strSetting, string date, int select)
        {
            bool ret = false;

            try
            {
                // Only select 3 deletes anything, by passing the name and date to
                // DeleteRegistKeyInfoOption. Every other code returns false with no registry
                // access.
                if (select == 3)
                {
                    ret = DeleteRegistKeyInfoOption(strSetting, date);
                }
                return ret;
            }
            catch
            {
                // Any exception from the delete is turned into false, so callers see failure
                // instead of an exception.
                return false;
            }
        }
    }
}
