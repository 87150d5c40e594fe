using System.Configuration;

namespace PlcConfigurationTool.Helpers
{
    /// <summary>
    /// 程序设置：从exe的配置文件（App.config）读取，Language为English时显示英文，缺省为中文
    /// </summary>
    public class AppSettings
    {
        private static readonly AppSettings _instance = new AppSettings();

        public static AppSettings Instance() => _instance;

        public bool IsChineseLanguage => ConfigurationManager.AppSettings["Language"] != "English";
    }
}
