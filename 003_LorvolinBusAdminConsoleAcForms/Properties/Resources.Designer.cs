namespace AcForms.Properties
{
    /// <summary>
    /// リソース (Resources.resx)
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// リソースマネージャ
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// リソースマネージャ
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("AcForms.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// オフラインエディタ起動ボタンの画像
        /// </summary>
        internal static global::System.Drawing.Bitmap propEditorStartup48
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("propEditorStartup48"); }
        }

        /// <summary>
        /// bin→csv 変換ボタンの画像
        /// </summary>
        internal static global::System.Drawing.Bitmap bin2csv48
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("bin2csv48"); }
        }
    }
}
