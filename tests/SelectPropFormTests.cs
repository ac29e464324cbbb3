using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Lorvolin.Bus.AdminConsole.AcCommon;
using Lorvolin.Bus.AdminConsole.AcForms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 003 SelectPropForm: 例と同じく SharedInstance を設定してフォームを作る (xvfb 上)
    /// </summary>
    public class SelectPropFormTests
    {
        private static readonly string BASE_DIR = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string EDITOR = Path.Combine(BASE_DIR, "StandInOfflineEditor.exe");

        [Fact]
        public void MenusOfferTheModelsOfTheRegion()
        {
            Assert.Equal(new[] { "NX400: Ver.1.00 Ver.1.10", "NX200: Ver.1.00", "NX300: Ver.1.00 Ver.2.00", "NV300: Ver.1.00", "NX100: Ver.1.00", "NV250: Ver.1.00",
                "ND400: Ver.3.00", "HD700: Ver.2.00", "HD600: Ver.2.00" }, Menu(CreateForm(CountryDestinationTypes.JP), "contextMenuRec"));
            // MakeRecInfo is expected to list the same models, in the same order, as the JP
            // recorder menu.
            Assert.Equal(new[] { "NX400", "NX200", "NX300", "NV300", "NX100", "NV250", "ND400", "HD700", "HD600" }, CreateForm(CountryDestinationTypes.JP).MakeRecInfo().Select(m => m.Text));
            Assert.Equal(new[] { "NX400: Ver.1.00 Ver.1.10", "ND400: Ver.3.00", "HD700: Ver.2.00", "HD600: Ver.2.00" },
                Menu(CreateForm(CountryDestinationTypes.Ch), "contextMenuRec"));
            // Only the model names are compared here, taken from before the first colon.
            Assert.Equal(new[] { "NX400", "NV200", "ND400" }, Menu(CreateForm(CountryDestinationTypes.Ch), "contextMenuCsv").Select(m => m.Split(':')[0]));
        }

        [Fact]
        public void VersionStartsTheEditorWithItsArguments()
        {
            SelectPropForm form = CreateForm(CountryDestinationTypes.JP);
            string argsFile = Path.Combine(BASE_DIR, "StandInOfflineEditor.args.txt");
            // The file is deleted first so that one left by an earlier run cannot satisfy the
            // check.
            File.Delete(argsFile);

            // This clicks the third model's second version, NX300 Ver.2.00 in the JP menu, which
            // is expected to pass 0200 and J_0200.ofd under DataPath.
            Items(form, "contextMenuRec")[2].DropDownItems[1].PerformClick();

            Assert.Equal(new[] { "False", "en", "JP", "{CF14D41F-D84E-43DF-A182-DE15FD014EF1}", "0200", Path.Combine(SharedInstance.DataPath, "J_0200.ofd") }, File.ReadAllLines(argsFile));
        }

        [Fact]
        public void BinOfTheChosenModelConvertsToCsv()
        {
            // Entries are KEY=VALUE pairs separated by NUL, and MODEL=6 matches the chosen model
            // 6. The expected CSV quotes every field and doubles inner quotes, so Cam "1" becomes
            // "Cam ""1""".
            string csv = Convert("MODEL=6\0NAME=Cam \"1\"\0IP=192.168.0.10\0", 1252, 6, 1);

            Assert.Equal("\"MODEL\",\"6\"\r\n\"NAME\",\"Cam \"\"1\"\"\"\r\n\"IP\",\"192.168.0.10\"\r\n", File.ReadAllText(csv, Encoding.UTF8));
        }

        [Fact]
        public void BinOfAnotherModelWritesNoCsv()
        {
            // The file says MODEL=7 while model 6 is chosen, so no CSV is expected.
            Assert.False(File.Exists(Convert("MODEL=7\0NAME=Cam\0", 1252, 6, 1)));
        }

        [Fact]
        public void JapaneseCodePageIsDecoded()
        {
            // Code page 932 bytes are expected to be decoded, so the Japanese text reaches the
            // UTF-8 CSV intact.
            Assert.Contains("\"名前\",\"カメラ１\"", File.ReadAllText(Convert("MODEL=9\0名前=カメラ１\0", 932, 9, 0), Encoding.UTF8));
        }

        /// <summary>
        /// .bin を書き、CSV メニューの機種と言語を選び、開くダイアログでその .bin を選ぶ (結果のメッセージボックスは閉じる)
        /// </summary>
        /// <returns>変換先の .csv のパス</returns>
        private static string Convert(string content, int codePage, int model, int language)
        {
            // A fresh folder for each call keeps a settings.csv from an earlier call from being
            // found.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = Path.Combine(dir, "settings.bin");
            File.WriteAllBytes(bin, Encoding.GetEncoding(codePage).GetBytes(content));
            SelectPropForm form = CreateForm(CountryDestinationTypes.JP);
            // The top item's Tag holds the model, and the Tag of its sub item holds the language.
            ToolStripItem item = Items(form, "contextMenuCsv").Single(m => (int)m.Tag == model).DropDownItems.Cast<ToolStripItem>().Single(l => (int)l.Tag == language);

            // A Windows Forms timer ticks on the UI thread, so it keeps firing inside the modal
            // loops that the click below starts.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => !(f is SelectPropForm)).ToArray())
                {
                    // The open dialog is recognised by its focused ComboBox, the file name box.
                    // Any other form, such as the result message box, is closed.
                    ComboBox fileName = dialog.Controls.OfType<ComboBox>().FirstOrDefault(c => c.Focused);
                    if (fileName == null)
                    {
                        dialog.Close();
                        continue;
                    }
                    fileName.Text = bin;
                    dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }
            };
            timer.Start();
            item.PerformClick();
            timer.Stop();
            // The expected output has the .bin file's name with a .csv extension, in the same
            // folder.
            return Path.Combine(dir, "settings.csv");
        }

        private static SelectPropForm CreateForm(CountryDestinationTypes region)
        {
            // These are set before the form is built; the editor test expects them back as the JP
            // and en arguments.
            SharedInstance.CountryDestinationType = region;
            SharedInstance.Language = WordingCtrl.LanguageType.English;
            return new SelectPropForm(EDITOR, region);
        }

        private static ToolStripMenuItem[] Items(SelectPropForm form, string menu)
        {
            // The context menus are private fields, so they are read by name.
            ContextMenuStrip strip = (ContextMenuStrip)typeof(SelectPropForm).GetField(menu, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            return strip.Items.Cast<ToolStripMenuItem>().ToArray();
        }

        private static string[] Menu(SelectPropForm form, string menu)
        {
            return Items(form, menu).Select(m => m.Text + ":" + string.Concat(m.DropDownItems.Cast<ToolStripItem>().Select(s => " " + s.Text))).ToArray();
        }
    }
}
