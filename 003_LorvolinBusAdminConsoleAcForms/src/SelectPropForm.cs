/*
 * Shows a small window with two buttons, each of which pops up a context menu. One menu starts an
 * external editor executable for a chosen recorder model and version; the other converts a chosen
 * file to text for a chosen model and language. The constructor reads a recorder list from an XML
 * file in the shared data folder and builds both menus, filtering the models by the country passed
 * in. Each menu item carries its choice in Tag, and the click handlers read it back. A launch
 * passes the executable seven space-separated values and waits for it to exit, either off the UI
 * thread with the owner disabled or on a joined thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using Lorvolin.Bus.AdminConsole.AcCommon;


using Lorvolin.Bus.AdminConsole.AcCommon.SystemAdmin;
using Lorvolin.Bus.AdminConsole.AcProtocol;


namespace Lorvolin.Bus.AdminConsole.AcForms
{
    /// <summary>
    /// Holds one country per instance, so both menus reflect the country given at construction. The
    /// executable path is static and shared by every instance.
    /// </summary>
    public class SelectPropForm : CmnForm
    {
        // 呼び出し元オフラインエディタの識別Key
        private const string KEY_PARAM_FROM_OFFLINE = "{CF14D41F-D84E-43DF-A182-DE15FD014EF1}";

        #region 定義

        /// <summary>
        /// Name of the recorder list file, which XmlRead looks up under SharedInstance.DataPath.
        /// </summary>
        public const string XML_RECINFO_FILENAME = "EditorRecInfo.xml";
        public const string XML_ADMINCONSOLE_FILENAME = "AdminConsoleConfig.xml";
        public const string XML_PATH_CH_CHECKFLAG = "CountryIsCh";

        /// <summary>
        /// Codes used as keys in MakeRecInfo's table and compared with each XML entry's Model. An
        /// entry whose code is not in that table gets no menu item.
        /// </summary>
        private enum ModelCode
        {
            /// <summary>
            /// HDD_ND400GC
            /// </summary>
            ND400 = 0,
            /// <summary>
            /// HDD_ND300GC
            /// </summary>
            ND300 = 1,
            /// <summary>
            /// HDD_ND200GC
            /// </summary>
            ND200 = 2,
            /// <summary>
            /// HDD_HD600GC
            /// </summary>
            HD600 = 3,
            /// <summary>
            /// HDD_HD700GC
            /// </summary>
            HD700 = 4,
            /// <summary>
            /// HDD_NV300GC
            /// </summary>
            NV300 = 5,
            /// <summary>
            /// HDD_NV250GC
            /// </summary>
            NV250 = 6,
            /// <summary>
            /// HDD_NX400GC
            /// </summary>
            NX400 = 7,
            /// <summary>
            /// HDD_NX200GC
            /// </summary>
            NX200 = 8,
            /// <summary>
            /// HDD_NX300GC
            /// </summary>
            NX300 = 9,
            /// <summary>
            /// HDD_NX100GC
            /// </summary>
            NX100 = 10,
            /// <summary>
            /// ALL_MODEL
            /// </summary>
            All = 11
        }

        /// <summary>
        /// Positions within the string[] Tag that MakeRecInfo stores on each version item: index 0
        /// holds ArgVer and index 1 holds BinVer.
        /// </summary>
        private enum Version
        {
            Dummy = -1,
            /// <summary>
            /// 正式Ver
            /// </summary>
            ArgVer = 0,
            /// <summary>
            /// BinVer
            /// </summary>
            BinVer = 1,
        }

        /// <summary>
        /// Language ids stored in the Tag of each conversion submenu item and passed unchanged to
        /// the converter as its language argument.
        /// </summary>
        private enum LanguageIds
        {
            Dummy = -1,
            Japanese = 0,
            English,
            French,
            Italian,
            German,
            Spanish,
            Russian,
            Chinese
        }

        private enum ChFlag
        {
            False = 0,
            True = 1,
        }

        #endregion

        #region 構造体



        #endregion


        #region 列挙

        /// <summary>
        /// Word ids passed to GetWord to fetch display text. Names with the same numeric value,
        /// such as ND400 and DispRecND400, are aliases of one word id.
        /// </summary>
        private enum eWordIDs
        {
            Dummy                   =  0,

            WinTitle                = 110000081,

            lblComLangJA            = 170200302,        
            lblComLangEN            = 170200301,         
            lblComLangFR            = 170200304,          
            lblComLangES            = 170200306,          
            lblComLangDE            = 170200305,          
            lblComLangIT            = 170200303,         
            lblComLangRU            = 170200308,       
            lblComLangZH            = 170200307,     

            FilterOpenFile          = 3205001,

            lblMenuRecorderPropEditor   = 170200214,
            lblMenuRecorderBinToCsv     = 170200215,

            msgRecorderPropEditor       = 170200212,
            msgRecorderBinToCsv         = 170200213,

            DispRecND400                = 3100001,
            DispCamNS202A               = 3100002,
            DispCamNW484                = 3100003,
            DispCamNS950                = 3100004,
            DispCamNS960                = 3100005,
            DispRecND300                = 3100006,
            DispRecND200                = 3100007,
            DispRecHD600                = 3100008,
            DispRecHD700                = 3100009,
            DispRecNV300                = 3100010,   
            DispRecNV250                = 3100011,    
            DispRecNX400                = 3100012,
            DispRecNX200                = 3100013,
            DispRecNX300                = 3100014,
            DispRecNX100                = 3100015, 

            ND400                       = 3100001,   
            NV200                       = 4100010,                   
            HD616                       = 3100008,          
            HD716                       = 3100009,          
            NV300                       = 4200000,
         }

        #endregion

        #region フィールド

        /// <summary>
        /// Static, so the last constructed instance sets the executable path that StartRecEvt
        /// passes to LaunchExe for every instance.
        /// </summary>
        private static string _pathExe = string.Empty;                                             

        /// <summary>
        /// Filled by XmlRead before the menus are built; MakeRecInfo iterates its XmlData_List.
        /// </summary>
        private XmlDataListClass _xmlDataList;

        /// <summary>
        /// Decides which models appear in both menus and is passed as the fourth launch argument.
        /// </summary>
        private CountryDestinationTypes _selectPropCountry;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnCsvChange;
        private System.Windows.Forms.ContextMenuStrip contextMenuRec;
        private System.Windows.Forms.ContextMenuStrip contextMenuCsv;
        private System.Windows.Forms.Label lblInfomationRec;
        private System.Windows.Forms.Button btnRecSelect;
        private System.Windows.Forms.GroupBox grpBoxCsv;
        private System.Windows.Forms.GroupBox grpBoxRec;
        private System.Windows.Forms.Label lblInfomationCsv;
        #endregion
       
        #region プロパティ

        /// <summary>
        /// When set, a launch disables this form, awaits the child off the UI thread and then
        /// re-enables and raises it. When null, StartRecEvt starts a thread and joins it, blocking
        /// the caller until the child exits.
        /// </summary>
        public Form ThisOwner { get; set; }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectPropForm(string path, CountryDestinationTypes selectPropCountry)
        {
            // Must be assigned before InitializeView, because MakeRecInfo and MakeCsvInfo read it
            // while building the menus.
            _selectPropCountry = selectPropCountry;
            // The controls must exist before InitializeView sets their texts and fills the context
            // menus.
            InitializeComponent();
            InitializeView();
            // Read only when a version item is clicked, so assigning it after the menus are built
            // is sufficient.
            _pathExe = path;

            // Replaces the images that InitializeComponent loaded with images from the project
            // resources.
            this.btnRecSelect.Image = global::AcForms.Properties.Resources.propEditorStartup48;
            this.btnCsvChange.Image = global::AcForms.Properties.Resources.bin2csv48;
            // オンラインも想定し、nullに初期化
            ThisOwner = null;
        }
        #endregion

        #region メソッド


        #region 初期表示




        /// <summary>
        /// 初期表示
        /// </summary>
        public void InitializeView()
        {
            // The WinTitle word is a format string, and its {0} receives the application's product
            // version.
            this.Text = string.Format(GetWord((Int32)eWordIDs.WinTitle), Application.ProductVersion);
            this.grpBoxRec.Text = GetWord((Int32)eWordIDs.lblMenuRecorderPropEditor);
            this.grpBoxCsv.Text = GetWord((Int32)eWordIDs.lblMenuRecorderBinToCsv);
            this.lblInfomationRec.Text = GetWord((Int32)eWordIDs.msgRecorderPropEditor);
            this.lblInfomationCsv.Text = GetWord((Int32)eWordIDs.msgRecorderBinToCsv);

            //最大化ボタン、最小化ボタン非表示
            this.MaximizeBox = false;
            // Placeholder texts set by InitializeComponent are overwritten above, so the designer
            // text is never shown.
            this.MinimizeBox = false;

            // レコーダ用XML読み込み
            XmlRead();

            // メニュー作成
            RecInfoAdd();

            // メニュー作成
            CsvInfoAdd();

            //ボタンContextMenu表示
            this.btnRecSelect.Click += new EventHandler(btnRecSelect_Click);

            //ボタンContextMenu表示
            this.btnCsvChange.Click += new EventHandler(btnCsvChange_Click);
        
        }

        /// <summary>
        /// Opens the editor menu at (button width, 0) in the button's coordinates, which places it
        /// beside the button's top-right corner.
        /// </summary>
        void btnRecSelect_Click(object sender, EventArgs e)
        {
            this.contextMenuRec.Show(btnRecSelect, new Point(btnRecSelect.Width, 0));
        }

        /// <summary>
        /// Opens the conversion menu beside the button in the same way as the editor menu.
        /// </summary>
        void btnCsvChange_Click(object sender, EventArgs e)
        {
            this.contextMenuCsv.Show(btnCsvChange, new Point(btnCsvChange.Width, 0));
        }

        /// <summary>
        /// Must run before RecInfoAdd, because MakeRecInfo reads the list built here. FileMode.Open
        /// throws if the file does not exist, and the exception leaves the constructor.
        /// </summary>
        private void XmlRead()
        {
            // レコーダXMLファイル読み込み
            _xmlDataList = new XmlDataListClass();
            string pathFile = Path.Combine(SharedInstance.DataPath, XML_RECINFO_FILENAME);
            FileStream fs = new FileStream(pathFile, FileMode.Open);
            // The root element expected in the file is named XmlDataListClass.
            XmlSerializer xs = new XmlSerializer(typeof(XmlDataListClass), new XmlRootAttribute("XmlDataListClass"));
            _xmlDataList = (XmlDataListClass)xs.Deserialize(fs);

            fs.Close();
        }

        /// <summary>
        /// The form is hidden and closed first; the handler keeps running with values captured from
        /// the instance. The Tag read here is the string[] {ArgVer, BinVer} that MakeRecInfo
        /// attached to the clicked item.
        /// </summary>
        private async void StartRecEvt(object sender, EventArgs e)
        {
            this.Visible = false;
            this.Close();

            if (this.ThisOwner != null)
            {
                this.ThisOwner.Enabled = false;
            }

            ToolStripItem tsItem = sender as ToolStripItem;

            string[] strArray = (string[])tsItem.Tag;

            // Seven values become the launch arguments: executable path, logging flag, language
            // code, country, a fixed key, argument version and the quoted data-file path. Only
            // elements 1 to 6 reach the command line, because element 0 is the file to run.
            object[] setParm = new object[7];
            setParm[0] = _pathExe;
            setParm[1] = SharedInstance.EnableLog.ToString();
            setParm[2] = GetLanguage();
            setParm[3] = this._selectPropCountry.ToString();
            setParm[4] = KEY_PARAM_FROM_OFFLINE;
            setParm[5] = strArray[(int)Version.ArgVer];
            setParm[6] = GetLatestBinFilePath(strArray[(int)Version.BinVer]);

            if (this.ThisOwner != null)
            {
                // Because LaunchExe waits for the child on a pool thread, the UI stays responsive
                // while the owner is disabled. The owner is re-enabled only after the child exits.
                await Task.Run(() => LaunchExe(setParm));

                this.ThisOwner.Enabled = true;
                this.ThisOwner.Activate();
                // Setting TopMost to true and then back to false brings the owner to the front
                // without leaving it above other windows.
                this.ThisOwner.TopMost = true;
                this.ThisOwner.TopMost = false;
            }
            else
            {
                var thread = new Thread(LaunchExe);
                thread.Start(setParm);
                // Join blocks the calling thread until LaunchExe returns, that is, until the child
                // process exits.
                thread.Join();
            }
        }


        /// <summary>
        /// Expects the seven-element object[] built by StartRecEvt. Element 0 is the file to start,
        /// and elements 1 to 6 are joined with single spaces into the argument string.
        /// </summary>
        private void LaunchExe(object parm)
        {
            object[] param = (object[])parm;

            string fileName = (string)param[0];

            Process proc = Process.Start
                (
                    fileName,
                    (string)param[1] + " " +
                    (string)param[2] + " " +
                    (string)param[3] + " " +
                    (string)param[4] + " " +
                    (string)param[5] + " " +
                    (string)param[6]
                );

            // Logs the path and the exact argument string after the process has started.
            SharedInstance.AppLog.Write
                (
                "Starting : OtherApp-> Path [" + fileName + "]"
                );

            SharedInstance.AppLog.Write
                (
                "Starting : OtherApp-> Param [" +
                (string)param[1] + " " +
                (string)param[2] + " " +
                (string)param[3] + " " +
                (string)param[4] + " " +
                (string)param[5] + " " +
                (string)param[6] +
                "]"
                );


            // Blocks the running thread until the child exits. This is why callers run this method
            // off the UI thread or on a dedicated thread.
            proc.WaitForExit();

            proc.Refresh();
            // Releases the process handle after Refresh has updated the cached process state.
            proc.Close();

        }

        /// <summary>
        /// 指定された型番・バージョン情報より、最新のbinファイルパスを取得する
        /// </summary>
        /// <param name="binVer">バージョン情報</param>
        /// <returns>最新のbinファイルパス</returns>
        private string GetLatestBinFilePath(string binVer)
        {
            // Fills the template with a country prefix and the version. For example, JP with
            // binVer "0100" gives "J_0100.ofd". A country with no case leaves the template
            // unformatted.
            string binName = "{0}_{1}.ofd";
            // Reads the global SharedInstance country, not the _selectPropCountry passed to the
            // constructor.
            switch (SharedInstance.CountryDestinationType)
            {
                case CountryDestinationTypes.JP://日本
                    binName = string.Format(binName, "J", binVer);
                    break;
                case CountryDestinationTypes.Europe://欧州
                    binName = string.Format(binName, "P", binVer);
                    break;
                case CountryDestinationTypes.Asia://アジア
                    binName = string.Format(binName, "G", binVer);
                    break;
                case CountryDestinationTypes.Ch://中国
                    binName = string.Format(binName, "CH", binVer);
                    break;
            }

            // The path is wrapped in double quotes so that it stays a single argument when
            // LaunchExe joins the arguments with spaces. It is only built here; no file check is
            // made.
            string binPath = string.Format("\"{0}\"", Path.Combine(SharedInstance.DataPath, binName));

            return binPath;
        }

        /// <summary>
        /// 現在の言語設定を取得する
        /// </summary>
        /// <returns>現在の言語</returns>
        private string GetLanguage()
        {
            // Any language with no case below, including the default branch, keeps "en". For
            // example, Japanese gives "ja" and Thai gives "th".
            string language = "en";

            switch (SharedInstance.Language)
            {
                case WordingCtrl.LanguageType.Japanese:     //日本語
                    language = "ja";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.English:      //英語
                    language = "en";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.French:       //フランス語
                    language = "fr";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.Italian:      //イタリア語
                    language = "it";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.German:       //ドイツ語
                    language = "de";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.Spanish:      //スペイン語
                    language = "es";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.Russian:      //ロシア語
                    language = "ru";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.Chinese:      //中国語
                    language = "zh";
                    break;
                case Lorvolin.Bus.AdminConsole.AcCommon.WordingCtrl.LanguageType.Thai:         //タイ語
                    language = "th";
                    break;
                default:
                    break;
            }

            return language;
        }

        /// <summary>
        /// CSV変換ボタンClickイベント
        /// </summary>
        /// <param name="sender">ボタン</param>
        /// <param name="e"></param>
        private void CsvChange(object sender, EventArgs e)
        {
            OpenFileDialog fl = new OpenFileDialog();
            fl.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            fl.Filter = SelectPropForm.GetWord((Int32)eWordIDs.FilterOpenFile);

            // Cancelling the dialog returns before any conversion, so no output is written.
            if (DialogResult.OK != fl.ShowDialog())
            {
                // キャンセル時
                fl.Dispose();
                return;
            }
            fl.Dispose();

            ToolStripItem tsItem = sender as ToolStripItem;

            // "{機種指定}、{言語指定}"
            // 下記はenumのみだが、なければ想定外なのでタグ使って取得
            int modelType = (int)tsItem.OwnerItem.Tag;
            int langType = (int)tsItem.Tag;

            // 変換処理
            BinaryConvert binaryConvert = new BinaryConvert();
            // Output is written to the folder that contains the selected input file.
            string outputDir = Path.GetDirectoryName(fl.FileName);
            binaryConvert.BinaryConvertText(fl.FileName, outputDir, modelType, langType);

            // Runs after BinaryConvertText on the same converter instance.
            binaryConvert.BinaryConvertResult();
        }

        /// <summary>
        /// ファイル選択処理
        /// </summary>
        private void RecInfoAdd()
        {
            // メニュー作成
            List<ToolStripMenuItem> menuItemList = MakeRecInfo();

            // Adds the top-level model items in the order MakeRecInfo returned them.
            foreach (ToolStripMenuItem itemTmp in menuItemList)
            {
                this.contextMenuRec.Items.Add(itemTmp);
            }
        }



        /// <summary>
        /// メニュー作成
        /// </summary>
        public List<ToolStripMenuItem> MakeRecInfo()
        {
            // メニューリスト
            List<ToolStripMenuItem> _menuItemList = new List<ToolStripMenuItem>();

            // Placeholders that are replaced once the first matching XML entry is reached.
            ToolStripMenuItem topitem = new ToolStripMenuItem();
            ToolStripMenuItem subitem = new ToolStripMenuItem();

            // 表示名を用意
            Hashtable hashtable = new Hashtable();
            // Maps each model code to its display word id. NX400, ND400, HD700 and HD600 are
            // always added; NX200, NX300 and NV300 are added for every country except Ch; NX100
            // and NV250 are added only for JP.
            hashtable.Add((int)ModelCode.NX400, eWordIDs.DispRecNX400);

            // 中国以外
            if (this._selectPropCountry != CountryDestinationTypes.Ch)
            {
                hashtable.Add((int)ModelCode.NX200, eWordIDs.DispRecNX200);
                hashtable.Add((int)ModelCode.NX300, eWordIDs.DispRecNX300);
                hashtable.Add((int)ModelCode.NV300, eWordIDs.DispRecNV300);
            }

            if (this._selectPropCountry == CountryDestinationTypes.JP)
            {
                hashtable.Add((int)ModelCode.NX100, eWordIDs.DispRecNX100);
                hashtable.Add((int)ModelCode.NV250, eWordIDs.DispRecNV250);
            }

            hashtable.Add((int)ModelCode.ND400, eWordIDs.DispRecND400);
            hashtable.Add((int)ModelCode.HD700, eWordIDs.DispRecHD700);
            hashtable.Add((int)ModelCode.HD600, eWordIDs.DispRecHD600);


            // Menu order follows the XML entry order. Entries whose Model is not a key in the
            // table are skipped.
            foreach (XmlDataClass xmlDataClass in _xmlDataList.XmlData_List)
            {
                if (hashtable.ContainsKey(xmlDataClass.Model))
                {
                    string subName = GetWord((int)hashtable[xmlDataClass.Model]);

                    // A new top-level item starts only when the display name differs from the
                    // current one. For example, the entries NX400 v1, NX400 v2, ND400 v1 give two
                    // top items: NX400 with two versions and ND400 with one. A model whose entries
                    // are not adjacent in the file gets a separate top item for each run.
                    if (topitem.Text != subName)
                    {
                        topitem = new ToolStripMenuItem();
                        subitem = new ToolStripMenuItem();

                        topitem.Text = subName;
                        _menuItemList.Add(topitem);
                    }
                    else
                    {
                        subitem = new ToolStripMenuItem();
                    }

                    // The version pair stored in Tag is read back by StartRecEvt through the
                    // Version indexes.
                    string[] strArray = { xmlDataClass.ArgVer, xmlDataClass.BinVer };
                    subitem.Text = xmlDataClass.DispVer;
                    subitem.Tag = (string[])strArray;
                    subitem.Click += new EventHandler(StartRecEvt);
                    topitem.DropDownItems.Add(subitem);
                }
            }

            return _menuItemList;
        }


        /// <summary>
        /// メニュー作成
        /// </summary>
        private void CsvInfoAdd()
        {
            // メニュー作成
            List<ToolStripMenuItem> menuItemList = MakeCsvInfo();

            // Adds each model item, together with its language submenu, to the conversion menu.
            foreach (ToolStripMenuItem itemTmp in menuItemList)
            {
                this.contextMenuCsv.Items.Add(itemTmp);
            }

        }

        /// <summary>
        /// 契約形態で表示する機種を変えるため、専用のメソッドを作成
        /// </summary>
        /// <returns></returns>
        public List<ToolStripMenuItem> MakeCsvInfo()
        {
            // 機種
            Dictionary<int, string> modelDic = new Dictionary<int, string>();
            // NX400決定
            modelDic.Add(6, GetWord((int)eWordIDs.DispRecNX400));

            // 中国以外
            if (this._selectPropCountry != CountryDestinationTypes.Ch)
            {
                // These keys are the model codes that CsvChange passes to BinaryConvertText. They
                // are separate from the ModelCode values. For Ch only keys 6, 0 and 1 are added,
                // which gives three model items.
                modelDic.Add(8, GetWord((int)eWordIDs.DispRecNX300));
                modelDic.Add(7, GetWord((int)eWordIDs.DispRecNX200));
            }

            // 日本の場合は、現場サービス(オフライン)設定を表示
            if (this._selectPropCountry == CountryDestinationTypes.JP)
            {
                // Key 4 is labelled with the NV300 word id for JP, and with DispRecNV300 for other
                // countries except Ch. For Ch no key 4 is added.
                modelDic.Add(9, GetWord((int)eWordIDs.DispRecNX100));
                modelDic.Add(4, GetWord((int)eWordIDs.NV300));
            }
            else if (this._selectPropCountry != CountryDestinationTypes.Ch)
            {
                modelDic.Add(4, GetWord((int)eWordIDs.DispRecNV300));
            }

            modelDic.Add(0, GetWord((int)eWordIDs.NV200));
            modelDic.Add(1, GetWord((int)eWordIDs.DispRecND400));

            // 言語
            Dictionary<int, string> langDic = new Dictionary<int, string>();
            // All eight languages are offered under every model.
            langDic.Add((int)LanguageIds.English, GetWord((int)eWordIDs.lblComLangEN));
            langDic.Add((int)LanguageIds.Japanese, GetWord((int)eWordIDs.lblComLangJA));
            langDic.Add((int)LanguageIds.Italian, GetWord((int)eWordIDs.lblComLangIT));
            langDic.Add((int)LanguageIds.French, GetWord((int)eWordIDs.lblComLangFR));
            langDic.Add((int)LanguageIds.German, GetWord((int)eWordIDs.lblComLangDE));
            langDic.Add((int)LanguageIds.Spanish, GetWord((int)eWordIDs.lblComLangES));
            langDic.Add((int)LanguageIds.Chinese, GetWord((int)eWordIDs.lblComLangZH));
            langDic.Add((int)LanguageIds.Russian, GetWord((int)eWordIDs.lblComLangRU));

            List<ToolStripMenuItem> _menuItemList = new List<ToolStripMenuItem>();

            ToolStripMenuItem topitem = new ToolStripMenuItem();
            ToolStripMenuItem subitem = new ToolStripMenuItem();

             // Contextメニューに選択項目を追加
            foreach (int modelCodeTmp in modelDic.Keys)
            {
                topitem = new ToolStripMenuItem();
                topitem.Tag = modelCodeTmp;
                topitem.Text = modelDic[modelCodeTmp];

                subitem = new ToolStripMenuItem();
                foreach (int lanCodeTmp in langDic.Keys)
                {
                    subitem = new ToolStripMenuItem();
                    subitem.Tag = lanCodeTmp;
                    subitem.Text = langDic[lanCodeTmp];
                    subitem.Click += new EventHandler(CsvChange);
                    topitem.DropDownItems.Add(subitem);
                }

                _menuItemList.Add(topitem);
            }

            return _menuItemList;
        }

        #endregion

        #endregion

        #region デザイナ

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // components owns both context menus, because they were created with it in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and sets their layout. The Japanese texts here are placeholders that
        /// InitializeView replaces with words from GetWord.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPropForm));
            this.btnCsvChange = new System.Windows.Forms.Button();
            this.contextMenuRec = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuCsv = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lblInfomationRec = new System.Windows.Forms.Label();
            this.btnRecSelect = new System.Windows.Forms.Button();
            this.grpBoxCsv = new System.Windows.Forms.GroupBox();
            this.lblInfomationCsv = new System.Windows.Forms.Label();
            this.grpBoxRec = new System.Windows.Forms.GroupBox();
            this.grpBoxCsv.SuspendLayout();
            this.grpBoxRec.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCsvChange
            // 
            this.btnCsvChange.Image = ((System.Drawing.Image)(resources.GetObject("btnCsvChange.Image")));
            this.btnCsvChange.Location = new System.Drawing.Point(6, 19);
            this.btnCsvChange.Name = "btnCsvChange";
            this.btnCsvChange.Size = new System.Drawing.Size(80, 58);
            this.btnCsvChange.TabIndex = 2;
            this.btnCsvChange.UseVisualStyleBackColor = true;
            // 
            // contextMenuRec
            // 
            this.contextMenuRec.Name = "contextMenuStrip1";
            this.contextMenuRec.Size = new System.Drawing.Size(61, 4);
            // 
            // contextMenuCsv
            // 
            this.contextMenuCsv.Name = "contextMenuStrip1";
            this.contextMenuCsv.Size = new System.Drawing.Size(61, 4);
            // 
            // lblInfomationRec
            // 
            this.lblInfomationRec.Location = new System.Drawing.Point(94, 19);
            this.lblInfomationRec.Name = "lblInfomationRec";
            this.lblInfomationRec.Size = new System.Drawing.Size(336, 58);
            this.lblInfomationRec.TabIndex = 6;
            this.lblInfomationRec.Text = "対象レコーダーの品番およびバージョンを選択することで、\r\nレコーダのオフライン編集ソフトウェアを起動します";
            this.lblInfomationRec.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnRecSelect
            // 
            this.btnRecSelect.Image = ((System.Drawing.Image)(resources.GetObject("btnRecSelect.Image")));
            this.btnRecSelect.Location = new System.Drawing.Point(6, 19);
            this.btnRecSelect.Name = "btnRecSelect";
            this.btnRecSelect.Size = new System.Drawing.Size(80, 58);
            this.btnRecSelect.TabIndex = 0;
            this.btnRecSelect.UseVisualStyleBackColor = true;
            // 
            // grpBoxCsv
            // 
            this.grpBoxCsv.Controls.Add(this.lblInfomationCsv);
            this.grpBoxCsv.Controls.Add(this.btnCsvChange);
            this.grpBoxCsv.ForeColor = System.Drawing.Color.White;
            this.grpBoxCsv.Location = new System.Drawing.Point(10, 130);
            this.grpBoxCsv.Margin = new System.Windows.Forms.Padding(0);
            this.grpBoxCsv.Name = "grpBoxCsv";
            this.grpBoxCsv.Padding = new System.Windows.Forms.Padding(0);
            this.grpBoxCsv.Size = new System.Drawing.Size(438, 90);
            this.grpBoxCsv.TabIndex = 4;
            this.grpBoxCsv.TabStop = false;
            this.grpBoxCsv.Text = "レコーダ設定ファイルのテキスト変換";
            // 
            // lblInfomationCsv
            // 
            this.lblInfomationCsv.Location = new System.Drawing.Point(94, 19);
            this.lblInfomationCsv.Name = "lblInfomationCsv";
            this.lblInfomationCsv.Size = new System.Drawing.Size(336, 58);
            this.lblInfomationCsv.TabIndex = 6;
            this.lblInfomationCsv.Text = "レコーダー品番および言語を選択することで、\r\nレコーダ設定ファイル(.bin)をテキストデータ(.csv)に変換します";
            this.lblInfomationCsv.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grpBoxRec
            // 
            this.grpBoxRec.Controls.Add(this.lblInfomationRec);
            this.grpBoxRec.Controls.Add(this.btnRecSelect);
            this.grpBoxRec.ForeColor = System.Drawing.Color.White;
            this.grpBoxRec.Location = new System.Drawing.Point(10, 20);
            this.grpBoxRec.Name = "grpBoxRec";
            this.grpBoxRec.Size = new System.Drawing.Size(438, 90);
            this.grpBoxRec.TabIndex = 3;
            this.grpBoxRec.TabStop = false;
            this.grpBoxRec.Text = "レコーダ設定ファイルの作成と編集";
            // 
            // SelectPropForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(26)))), ((int)(((byte)(31)))));
            this.ClientSize = new System.Drawing.Size(456, 247);
            this.Controls.Add(this.grpBoxCsv);
            this.Controls.Add(this.grpBoxRec);
            this.Font = new System.Drawing.Font("Arial", 8F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SelectPropForm";
            this.Text = "SelectPropForm";
            this.grpBoxCsv.ResumeLayout(false);
            this.grpBoxRec.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
