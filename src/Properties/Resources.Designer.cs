namespace MCenterPListSave.Properties
{
    /// <summary>
    /// Resources.resx の厳密に型指定されたリソースクラス
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// このクラスで使用するリソースマネージャー
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("MCenterPListSave.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// 使い方の説明文
        /// </summary>
        internal static string Usage
        {
            get
            {
                return ResourceManager.GetString("Usage");
            }
        }
    }
}
