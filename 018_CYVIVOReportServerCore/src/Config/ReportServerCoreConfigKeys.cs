/*
 * Holds the configuration key string "reportServer.Source", which code reading the report server
 * source setting looks up.
 */
using CYVIVO.Configuration;
using System.ComponentModel;

namespace CYVIVO.ReportServerCore.Config
{
    [ConfigKey]
    public class ReportServerCoreConfigKeys
    {
        /// <summary>
        /// 报表设计器文档类型
        /// </summary>
        [Description]
        public const string ReportServerSource = "reportServer.Source";
    }
}
