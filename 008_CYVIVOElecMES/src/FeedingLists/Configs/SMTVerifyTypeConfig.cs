/*
 * Declares the global setting for the SMT program verification type, whose default is a
 * SMTVerifyTypeConfigValue made with its parameterless constructor.
 */
using CYVIVO.Common.Configs;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.FeedingLists.Configs
{
    /// <summary>
    /// SMT程序校验类型
    /// </summary>
    [DisplayName("SMT程序校验类型")]
    [Description("SMT程序校验类型")]
    public class SMTVerifyTypeConfig : GlobalConfig<SMTVerifyTypeConfigValue>
    {
        /// <summary> 
        /// 默认值  
        /// </summary>  
        private readonly SMTVerifyTypeConfigValue defaultValue = new SMTVerifyTypeConfigValue();

        /// <summary> 
        /// 默认值  
        /// </summary>  
        public override SMTVerifyTypeConfigValue DefaultValue
        {
            get
            {
                // One shared instance is returned on every read, so changes to it carry over to
                // later reads.
                return defaultValue;
            }
        }
    }
}
