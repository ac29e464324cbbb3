/*
 * Exercises LicenceKeyManage.InstanceDirect against the machine's HKEY_LOCAL_MACHINE hive. Entries
 * are written with CreateRegistry, read with GetRegistryDirect or GetRegistry, and checked through
 * the lists and properties that the read fills. The constructor, which xUnit runs before each
 * test, deletes three subtrees under the software path so that every test starts with no entries.
 * As the tests show, CreateRegistry's second argument picks what is written: 0 and 1 give main
 * entries, 2 and 3 give options, and 5 gives the start date.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.CommonDefinition.Models;
using Lorvolin.Bus.Asx.FW.Data;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 001 LicenceKeyManage: ホストと同じく InstanceDirect (ローカルのレジストリ) で使う
    /// </summary>
    public class LicenceKeyManageTests
    {
        /// <summary>
        /// These are five comma-separated fields, read back as RegistKey, RegistrationNo,
        /// ProductNo, SoftCategory and Destinations; here that gives SoftCategory 1 and
        /// Destinations 3.
        /// </summary>
        private const string MAIN_SETTING = "0000001000000002,002000001000,P001,1,3";
        private const string DEMO_SETTING = "0000001000000003,002000002000,P002,3,5";
        /// <summary>
        /// This date is zero ticks. The demo test expects an entry written with it to be stamped
        /// with the current time instead.
        /// </summary>
        private static readonly DateTime NONE = new DateTime(0);

        private readonly LicenceKeyManage _manage = LicenceKeyManage.InstanceDirect;
        private readonly string _software;

        public LicenceKeyManageTests()
        {
            // The registry path prefix is private, so it is read by reflection to know which
            // subtrees to clear and inspect.
            _software = (string)typeof(LicenceKeyManage).GetField("_SoftwarePass", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_manage);
            foreach (string path in new[] { @"\Marnosys", @"\Lorvolin", @"\fssk" })
            {
                // Passing false means a subtree that does not exist raises no error, so a run on a
                // machine with no entries still works.
                Registry.LocalMachine.DeleteSubKeyTree(_software + path, false);
            }
        }

        [Fact]
        public void MainEntriesAreRegisteredAndReadBack()
        {
            DateTime fixedDate = new DateTime(2026, 1, 2, 3, 4, 5);
            Assert.True(_manage.CreateRegistry(MAIN_SETTING, 0, (int)eSoftCategory.SOFT_CATEGORY_OFFICIAL, fixedDate));
            Assert.True(_manage.CreateRegistry(DEMO_SETTING, 1, (int)eSoftCategory.SOFT_CATEGORY_DEMO, NONE));

            _manage.GetRegistryDirect();

            Assert.Equal(2, _manage.RegistKeyInfoMain.Count);
            RegistKeyInfoMain main = _manage.RegistKeyInfoMain[0];
            Assert.Equal(new object[] { "0000001000000002", "002000001000", "P001", 1, 3, (int)eCategory.CATEGORY_PRODUCT, fixedDate },
                new object[] { main.RegistKey, main.RegistrationNo, main.ProductNo, main.SoftCategory, main.Destinations, main.Category, main.RegistrationDate });
            RegistKeyInfoMain demo = _manage.RegistKeyInfoMain[1];
            Assert.Equal(new object[] { "0000001000000003", 3, 5, (int)eCategory.CATEGORY_DEMO, LicenceRegistrationExistence.REGIST_EXISTENCE_EXIST },
                new object[] { demo.RegistKey, demo.SoftCategory, demo.Destinations, demo.Category, demo.RegistrationExistence });
            // The demo entry was written with NONE, so its date is only checked to fall within the
            // last minute.
            Assert.InRange(demo.RegistrationDate, DateTime.Now.AddMinutes(-1), DateTime.Now.AddSeconds(1));
        }

        [Fact]
        public void OptionsTakeTheNextSlot()
        {
            Assert.True(_manage.CreateRegistry("0000009000000001", 2, NONE));
            Assert.True(_manage.CreateRegistry("0000004000000001", 3, NONE));

            _manage.GetRegistryDirect();

            // Options come back in the order they were created: the slot 2 one reads as product
            // and the slot 3 one as demo.
            Assert.Equal(new[] { "0000009000000001product", "0000004000000001demo" }, Options());
        }

        [Fact]
        public void StartDateIsStored()
        {
            Assert.True(_manage.CreateRegistry("2026-03-04T05:06:07", 5, NONE));

            _manage.GetRegistryDirect();

            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), _manage.StartDate);
        }

        [Fact]
        public void OptionIsDeletedOnlyBySelect3()
        {
            _manage.CreateRegistry("0000009000000001", 2, NONE);
            _manage.CreateRegistry("0000004000000001", 2, NONE);
            _manage.GetRegistryDirect();
            RegistKeyInfoOption first = _manage.RegistKeyInfoOption[0];
            // "s" gives the same form the start date test writes, such as 2026-03-04T05:06:07, and
            // DeleteRegistry receives the entry's date in that form.
            string date = first.RegistrationDate.ToString("s");

            // Mode 2 is expected to refuse even a matching key, and mode 3 is expected to refuse a
            // key that was never written. Only mode 3 with the key and date of an existing entry
            // deletes it.
            Assert.False(_manage.DeleteRegistry(first.RegistKey, date, 2));
            Assert.False(_manage.DeleteRegistry("0000000000000000", date, 3));
            Assert.True(_manage.DeleteRegistry(first.RegistKey, date, 3));

            _manage.GetRegistryDirect();
            Assert.Equal(new[] { "0000004000000001product" }, Options());
        }

        [Fact]
        public void RegistedSkipsOfficialEntries()
        {
            _manage.CreateRegistry(MAIN_SETTING, 0, (int)eSoftCategory.SOFT_CATEGORY_OFFICIAL, NONE);
            _manage.GetRegistryDirect();
            // Only an official entry exists at this point, so the registered entry is expected to
            // stay empty until the demo entry below fills it.
            Assert.Null(_manage.RegistKeyInfoMainRegisted.RegistKey);

            _manage.CreateRegistry(DEMO_SETTING, 1, (int)eSoftCategory.SOFT_CATEGORY_DEMO, NONE);
            _manage.GetRegistryDirect();
            Assert.Equal("0000001000000003", _manage.RegistKeyInfoMainRegisted.RegistKey);
        }

        [Fact]
        public void FirstGetRegistryCreatesMPRIDInfoAndReadsOptions()
        {
            _manage.CreateRegistry("0000009000000001", 2, NONE);
            // Clearing both makes GetRegistry start as if on a first read. It is expected to
            // create an ID that begins with 000000-01 and today's yyyyMMdd date, and to read the
            // options.
            _manage.MPRIDInfo = string.Empty;
            _manage.RegistKeyInfoOption = new List<RegistKeyInfoOption>();

            _manage.GetRegistry();

            Assert.StartsWith("000000-01" + DateTime.Now.ToString("yyyyMMdd"), _manage.MPRIDInfo);
            Assert.Equal(new[] { "0000009000000001product" }, Options());
        }

        [Fact]
        public void UnknownSoftCategoryWritesNothing()
        {
            // Soft category 9 is expected to be refused with false and to leave nothing to read.
            Assert.False(_manage.CreateRegistry(MAIN_SETTING, 0, 9, NONE));

            _manage.GetRegistryDirect();

            Assert.Empty(_manage.RegistKeyInfoMain);
        }

        [Fact]
        public void ValueUnderAnotherKeyIsMissing()
        {
            _manage.CreateRegistry(MAIN_SETTING, 0, (int)eSoftCategory.SOFT_CATEGORY_OFFICIAL, NONE);
            // CreateRegistry writes LicenceUserID, and entries read back only while it holds that
            // value.
            string id = (string)Registry.LocalMachine.OpenSubKey(_software + @"\Marnosys").GetValue("LicenceUserID");
            try
            {
                Registry.LocalMachine.CreateSubKey(_software + @"\Marnosys").SetValue("LicenceUserID", "another key");
                _manage.GetRegistryDirect(true);
                Assert.Empty(_manage.RegistKeyInfoMain);
            }
            finally
            {
                // The value is restored in finally so the entry is readable again even if the
                // inner assertion fails. The re-read then brings the instance's lists back in line
                // with the registry before Assert.Single.
                Registry.LocalMachine.CreateSubKey(_software + @"\Marnosys").SetValue("LicenceUserID", id);
                _manage.GetRegistryDirect(true);
            }
            Assert.Single(_manage.RegistKeyInfoMain);
        }

        /// <summary>
        /// 読んだオプション (登録キー + 区分)
        /// </summary>
        private List<string> Options()
        {
            // Each option is flattened to its key plus its category for comparison, for example
            // 0000009000000001product.
            return _manage.RegistKeyInfoOption.ConvertAll(o => o.RegistKey + (o.Category == (int)eCategory.CATEGORY_DEMO ? "demo" : "product"));
        }
    }
}
