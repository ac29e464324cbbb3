/*
 * Reads and writes licence registration values in the registry, some in plain text and some
 * encrypted with CryptConverter. ReadKey and WriteKey go through Access. Depending on _local,
 * Access either works on HKEY_LOCAL_MACHINE directly or calls msg, and it records in
 * _registryAccessReady whether the call threw. Each reader comes as a pair of entry points, one
 * through ReadKey and one through ReadKeyDirect, that share one implementation through the
 * KeyReader delegate. MPRID, main and option values are decoded with _setupKey, so it must be set
 * before those reads. Options sit in numbered slots up to a stored count, and a deleted slot is
 * blanked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Lorvolin.Bus.Asx.FW.Data;
using Lorvolin.Bus.Asx.FW.CommonDefinition.Models;
using Lorvolin.Bus.Asx.FW.Util.Converter;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// レジストキー管理 (レジストリの読み書き)
    /// </summary>
    public partial class LicenceKeyManage
    {
        /// <summary>
        /// ログのコマンド名
        /// </summary>
        private const string COMMANDNAME = "LicenceKeyManage";

        /// <summary>
        /// レジストリ値を読む処理 (ライセンスサービス経由か、ローカル直接か)
        /// </summary>
        private delegate bool KeyReader(string path, string name, string key, ref string value);

        #region レジストリアクセス

        /// <summary>
        /// 64bit OS か判定する
        /// </summary>
        /// <returns>true:64bit OS</returns>
        private bool Check64bitOs()
        {
            // This reports the operating system, so it is true for a 32-bit process running on
            // 64-bit Windows as well.
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>
        /// レジストリ値読み込み
        /// </summary>
        /// <param name="path">キーのパス</param>
        /// <param name="name">値の名前</param>
        /// <param name="key">暗号化キー (空なら平文)</param>
        /// <param name="value">読んだ値</param>
        /// <param name="localMachine">true:HKEY_LOCAL_MACHINE false:HKEY_CURRENT_USER</param>
        /// <returns>true:読めた false:値がない、または別のキーで書かれている</returns>
        private bool ReadRegistryKey(string path, string name, string key, ref string value, bool localMachine)
        {
            // If the key is missing, OpenSubKey returns null. That case is handled the same as a
            // missing value.
            using (RegistryKey rk = (localMachine ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey(path))
            {
                object stored = (rk == null) ? null : rk.GetValue(name);
                if (stored == null)
                {
                    return false;
                }
                // With no key, the stored object's string form is returned. With a key, the stored
                // text must have come from CryptConverter.Encrypt with the same key string.
                // Otherwise the method returns false and value keeps its previous content.
                if (string.IsNullOrEmpty(key))
                {
                    value = stored.ToString();
                    return true;
                }
                string plain;
                if (!CryptConverter.TryDecrypt(stored.ToString(), key, out plain))
                {
                    return false;
                }
                value = plain;
                return true;
            }
        }

        /// <summary>
        /// レジストリ値書き込み
        /// </summary>
        /// <param name="path">キーのパス</param>
        /// <param name="name">値の名前</param>
        /// <param name="value">値</param>
        /// <param name="key">暗号化キー (空なら平文)</param>
        /// <param name="localMachine">true:HKEY_LOCAL_MACHINE false:HKEY_CURRENT_USER</param>
        /// <returns>true:成功</returns>
        private bool WriteRegistryKey(string path, string name, string value, string key, bool localMachine)
        {
            // CreateSubKey opens the path or creates it. Exceptions from here are not caught in
            // this method; Access catches them for WriteKey.
            using (RegistryKey rk = (localMachine ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(path))
            {
                rk.SetValue(name, string.IsNullOrEmpty(key) ? value : CryptConverter.Encrypt(value, key));
            }
            return true;
        }

        /// <summary>
        /// レジストリ値読み込み (リモート時はライセンスサービス経由、レジストリアクセス状態を保存)
        /// </summary>
        private bool ReadKey(string path, string name, string key, ref string value)
        {
            // A lambda cannot capture a ref parameter, so the value is copied into a local and
            // copied back after the call. On failure this normally hands back the original value.
            string read = value;
            // Both branches read with localMachine set to true.
            bool ret = Access(() => _local ? ReadRegistryKey(path, name, key, ref read, true) : msg.ReadKey(path, name, key, ref read, true));
            value = read;
            return ret;
        }

        /// <summary>
        /// レジストリ値読み込み (ローカル直接)
        /// </summary>
        private bool ReadKeyDirect(string path, string name, string key, ref string value)
        {
            return ReadRegistryKey(path, name, key, ref value, true);
        }

        /// <summary>
        /// レジストリ値書き込み (リモート時はライセンスサービス経由、レジストリアクセス状態を保存)
        /// </summary>
        private bool WriteKey(string path, string name, string value, string key)
        {
            return Access(() => _local ? WriteRegistryKey(path, name, value, key, true) : msg.Call(path, name, value, key, true));
        }

        /// <summary>
        /// レジストリアクセス (戻れば true、例外なら false をレジストリアクセス状態に保存)
        /// </summary>
        private bool Access(Func<bool> call)
        {
            // _registryAccessReady records whether the call completed, not what it returned. A
            // call that returns false still sets it to true, and only an exception sets it to
            // false. The caller sees false in both failure cases.
            try
            {
                bool ret = call();
                _registryAccessReady = true;
                return ret;
            }
            catch (Exception ex)
            {
                _registryAccessReady = false;
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        #endregion

        #region 登録情報取得

        /// <summary>
        /// ID取得
        /// </summary>
        private bool GetSetupKey(ref string setupKey)
        {
            return GetSetupKey(ref setupKey, ReadKey);
        }

        /// <summary>
        /// ID取得 (ローカル直接)
        /// </summary>
        private bool GetSetupKeyDirect(ref string setupKey)
        {
            return GetSetupKey(ref setupKey, ReadKeyDirect);
        }

        /// <summary>
        /// ID取得 (CreateRegistry select 6 で書いた値)
        /// </summary>
        private bool GetSetupKey(ref string setupKey, KeyReader read)
        {
            // This value is decoded with the fixed SETUP_KEY_DECODE_KEY, while main, option and
            // MPRID values use _setupKey.
            return read(_SoftwarePass + SETUP_KEY_USE_PASS, SETUP_KEY_USE_NAME, SETUP_KEY_DECODE_KEY, ref setupKey);
        }

        /// <summary>
        /// 始期日取得
        /// </summary>
        private bool GetStartDate(ref DateTime startDate)
        {
            return GetStartDate(ref startDate, ReadKey);
        }

        /// <summary>
        /// 始期日取得 (ローカル直接)
        /// </summary>
        private bool GetStartDateDirect(ref DateTime startDate)
        {
            return GetStartDate(ref startDate, ReadKeyDirect);
        }

        /// <summary>
        /// 始期日取得 (CreateRegistry select 5 で書いた値)
        /// </summary>
        private bool GetStartDate(ref DateTime startDate, KeyReader read)
        {
            string value = null;
            DateTime date;
            // The || short-circuits, so TryParse runs only after a successful read. An unparsable
            // date returns false and leaves startDate unchanged.
            if (!read(_SoftwarePass + START_DATE_USE_PASS, START_DATE_USE_NAME, START_DATE_DECODE_KEY, ref value) || !DateTime.TryParse(value, out date))
            {
                return false;
            }
            startDate = date;
            return true;
        }

        /// <summary>
        /// インストール情報取得
        /// </summary>
        private bool GetInstallationInfoFromRegstry(ref InstallationInfo info)
        {
            return GetInstallationInfoFromRegstry(ref info, ReadKey);
        }

        /// <summary>
        /// インストール情報取得 (ローカル直接)
        /// </summary>
        private bool GetInstallationInfoFromRegstryDirect(ref InstallationInfo info)
        {
            return GetInstallationInfoFromRegstry(ref info, ReadKeyDirect);
        }

        /// <summary>
        /// インストール情報取得 (インストーラが書く ProductCode と RegionType)
        /// </summary>
        private bool GetInstallationInfoFromRegstry(ref InstallationInfo info, KeyReader read)
        {
            // Both values under this path are read without a key, so they are stored in plain
            // text.
            string path = _SoftwarePass + MPRD_INFO_USE_PASS + @"\" + INSTALL_INFO_KEY;
            string modelCode = null;
            string destinationsCode = null;
            int destinations;
            // info changes only when both reads succeed and RegionType parses as an int. Otherwise
            // neither field is touched.
            if (!read(path, INSTALL_INFO_MODELCODE, "", ref modelCode) || !read(path, INSTALL_INFO_DESTINATIONSCODE, "", ref destinationsCode) || !int.TryParse(destinationsCode, out destinations))
            {
                return false;
            }
            info.ModelCode = modelCode;
            info.DestinationsCode = destinations;
            return true;
        }

        /// <summary>
        /// バージョンアップ情報取得 (BACKUP_FILE_PATH の ASM300_Constant.xml)
        /// </summary>
        private bool GetInstallationInfoFromXml(ref InstallationInfo info)
        {
            // A missing file returns false. Exceptions from Load on malformed XML are not caught
            // here.
            string file = Path.Combine(BACKUP_FILE_PATH, INSTALL_INFO_KEY + ".xml");
            if (!File.Exists(file))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // The indexer returns the first child element of the root with that name. If either
            // element is missing, the result is false and info is unchanged.
            XmlElement encryptedVersion = doc.DocumentElement[INSTALL_INFO_ENCRYPTEDVERSION_KEY_NAME];
            XmlElement productCategory = doc.DocumentElement[INSTALL_INFO_PRODUCTCATEGORY_KEY_NAME];
            if (encryptedVersion == null || productCategory == null)
            {
                return false;
            }
            info.EncryptedVersion = encryptedVersion.InnerText;
            info.ProductCategory = productCategory.InnerText;
            return true;
        }

        /// <summary>
        /// MPRID情報取得
        /// </summary>
        private bool GetMPRIDInfo(ref string info)
        {
            // The value is decoded with _setupKey, so the setup key must already be held there.
            return ReadKey(_SoftwarePass + MPRD_INFO_USE_PASS, MPRD_INFO_USE_NAME, _setupKey, ref info);
        }

        /// <summary>
        /// MPRID情報取得 (ローカル直接)
        /// </summary>
        private bool GetMPRIDInfoDirect(ref string info)
        {
            return ReadKeyDirect(_SoftwarePass + MPRD_INFO_USE_PASS, MPRD_INFO_USE_NAME, _setupKey, ref info);
        }

        /// <summary>
        /// MPRID情報作成 (商品コード6桁 + 仕向け2桁 + 作成日時)
        /// </summary>
        private bool CreateMPRIDInfo()
        {
            // The code is forced to 6 characters: "AB12" becomes "AB1200", "ABCDEFG" becomes
            // "ABCDEF", and null becomes "000000".
            string modelCode = (_instrallationInfo.ModelCode ?? string.Empty).PadRight(6, '0').Substring(0, 6);
            // The destination of the first main registration wins. The installation's RegionType
            // is used only when no main registration has been loaded.
            int destinations = (_lRegistKeyInfoMain.Count > 0) ? _lRegistKeyInfoMain[0].Destinations : _instrallationInfo.DestinationsCode;
            // "D2" sets a minimum width, so 5 becomes "05" but 123 stays "123". With fewer than
            // 100 destinations the value is 6 + 2 + 14 = 22 characters.
            return WriteKey(_SoftwarePass + MPRD_INFO_USE_PASS, MPRD_INFO_USE_NAME, modelCode + destinations.ToString("D2") + DateTime.Now.ToString("yyyyMMddHHmmss"), _setupKey);
        }

        /// <summary>
        /// 登録キー情報(メイン)取得
        /// </summary>
        private bool GetRegistKeyInfoMain(ref List<RegistKeyInfoMain> list)
        {
            return GetRegistKeyInfoMain(ref list, ReadKey);
        }

        /// <summary>
        /// 登録キー情報(メイン)取得 (ローカル直接)
        /// </summary>
        private bool GetRegistKeyInfoMainDirect(ref List<RegistKeyInfoMain> list)
        {
            return GetRegistKeyInfoMain(ref list, ReadKeyDirect);
        }

        /// <summary>
        /// 登録キー情報(メイン)取得 (MAIN, MAIN2 と各登録日)
        /// </summary>
        private bool GetRegistKeyInfoMain(ref List<RegistKeyInfoMain> list, KeyReader read)
        {
            // The two fixed value names are handled independently. One can fail while the other is
            // still added.
            foreach (string id in new string[] { MAIN_TYPE_NAME, MAIN_TYPE_NAME2 })
            {
                string setting = null;
                string date = null;
                int category = 0;
                int softCategory;
                int destinations;
                DateTime registrationDate;
                // An entry needs both its registration value under PRODUCT_TYPE_PASS_NO and its
                // date under PRODUCT_TYPE_PASS_DAY.
                if (!read(_SoftwarePass + PRODUCT_TYPE_PASS_NO, id, _setupKey, ref setting) || !read(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, id, _setupKey, ref date))
                {
                    continue;
                }
                // RegistKey,RegistrationNo,ProductNo,SoftCategory,Destinations
                string[] items = (SplitCategory(setting, ref category) ?? string.Empty).Split(',');
                // Example: "K1,R1,P1,1,5product" loses its suffix (category 1) and splits into
                // five items, giving SoftCategory 1 and Destinations 5. Fields after the fifth are
                // ignored. A value with no suffix becomes the empty string, splits into one item
                // and is skipped.
                if (items.Length < 5 || !int.TryParse(items[3], out softCategory) || !int.TryParse(items[4], out destinations) || !DateTime.TryParse(date, out registrationDate))
                {
                    continue;
                }
                RegistKeyInfoMain info = new RegistKeyInfoMain();
                info.RegistKey = items[0];
                info.RegistrationNo = items[1];
                info.ProductNo = items[2];
                info.SoftCategory = softCategory;
                info.Destinations = destinations;
                info.Category = category;
                info.RegistrationDate = registrationDate;
                // Every entry that parses is marked as registered.
                info.RegistrationExistence = LicenceRegistrationExistence.REGIST_EXISTENCE_EXIST;
                list.Add(info);
            }
            // The list is appended to, not cleared. true means it is non-empty, which can include
            // entries it held before the call.
            return list.Count > 0;
        }

        /// <summary>
        /// 登録キー情報(オプション)取得
        /// </summary>
        private bool GetRegistKeyInfoOption(ref List<RegistKeyInfoOption> list)
        {
            // Entries are appended, and the result counts any entries already in the list.
            list.AddRange(ReadOptions(ReadKey).Values);
            return list.Count > 0;
        }

        /// <summary>
        /// 登録キー情報(オプション)取得 (ローカル直接)
        /// </summary>
        private bool GetRegistKeyInfoOptionDirect(ref List<RegistKeyInfoOption> list)
        {
            list.AddRange(ReadOptions(ReadKeyDirect).Values);
            return list.Count > 0;
        }

        /// <summary>
        /// 登録キー情報(オプション)削除
        /// </summary>
        /// <param name="strSetting">登録キー</param>
        /// <param name="date">登録日 (書式 "s")</param>
        /// <returns>true:削除した false:該当なし</returns>
        private bool DeleteRegistKeyInfoOption(string strSetting, string date)
        {
            // The slots are read through ReadKey, and only the first slot that matches is blanked.
            foreach (KeyValuePair<int, RegistKeyInfoOption> option in ReadOptions(ReadKey))
            {
                // The date is compared in the "s" pattern (yyyy-MM-ddTHH:mm:ss), so the match is
                // to the second. Because of &&, the date slot is not written if blanking the
                // number slot returns false.
                if (option.Value.RegistKey == strSetting && option.Value.RegistrationDate.ToString("s") == date)
                {
                    // ライセンスサービスには削除がないため、空の値で上書きする (読み込み時は無いものとする)
                    return WriteKey(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + option.Key, string.Empty, _setupKey)
                        && WriteKey(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_TYPE_NAME + option.Key, string.Empty, _setupKey);
                }
            }
            // No slot matched, or the option count could not be read. Nothing was written.
            return false;
        }

        /// <summary>
        /// オプション (OPTION1 ～ NUM) と登録日を読む
        /// </summary>
        /// <returns>番号ごとのオプション (空・削除済みは含まない)</returns>
        private Dictionary<int, RegistKeyInfoOption> ReadOptions(KeyReader read)
        {
            Dictionary<int, RegistKeyInfoOption> options = new Dictionary<int, RegistKeyInfoOption>();
            string numKey = null;
            int num;
            // A missing or non-numeric count gives an empty dictionary. A count of 0 or less skips
            // the loop.
            if (!read(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_NUM_NAME, _setupKey, ref numKey) || !int.TryParse(numKey, out num))
            {
                return options;
            }
            // Slots run from 1 to num. A blanked slot fails DateTime.TryParse on its empty date
            // and is skipped, but it still counts toward num.
            for (int i = 1; i <= num; i++)
            {
                string setting = null;
                string date = null;
                int category = 0;
                DateTime registrationDate;
                if (!read(_SoftwarePass + PRODUCT_TYPE_PASS_NO, OPTION_TYPE_NAME + i, _setupKey, ref setting) || !read(_SoftwarePass + PRODUCT_TYPE_PASS_DAY, OPTION_TYPE_NAME + i, _setupKey, ref date)
                    || !DateTime.TryParse(date, out registrationDate))
                {
                    continue;
                }
                // A value with neither suffix is not an option and is skipped.
                string registKey = SplitCategory(setting, ref category);
                if (registKey == null)
                {
                    continue;
                }
                RegistKeyInfoOption option = new RegistKeyInfoOption();
                option.RegistKey = registKey;
                option.Category = category;
                option.RegistrationDate = registrationDate;
                // The slot number is kept as the key so DeleteRegistKeyInfoOption can rewrite the
                // same value names.
                options.Add(i, option);
            }
            return options;
        }

        /// <summary>
        /// 登録値の末尾 ("product" / "demo") を区分として外す
        /// </summary>
        /// <param name="value">登録値</param>
        /// <param name="category">区分 (eCategory)</param>
        /// <returns>末尾を外した値、どちらの末尾でもなければ null</returns>
        private static string SplitCategory(string value, ref int category)
        {
            // The product suffix is checked first. "ABCproduct" gives "ABC" with category 1, and
            // "ABCdemo" gives "ABC" with category 2. If neither matches, null is returned and
            // category is left unchanged.
            if (value.EndsWith(PRODUCT_VALUE))
            {
                category = (int)eCategory.CATEGORY_PRODUCT;
                return value.Substring(0, value.Length - PRODUCT_VALUE.Length);
            }
            if (value.EndsWith(DEMO_VALUE))
            {
                category = (int)eCategory.CATEGORY_DEMO;
                return value.Substring(0, value.Length - DEMO_VALUE.Length);
            }
            return null;
        }

        #endregion
    }
}
