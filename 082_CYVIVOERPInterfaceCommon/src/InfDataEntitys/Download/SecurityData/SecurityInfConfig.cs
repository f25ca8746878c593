using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.SecurityData
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * --------------------------	*
    * 类型名：SecurityInfConfig		*
    * 父类型：EntityConfig		*
    ******************************/
    /// <summary>
    /// SecurityInf配置类
    /// </summary>
    class SecurityInfConfig : EntityConfig<SecurityInf>
    {
        /// <summary>
        /// 配置MetaData
        /// </summary>
        protected override void ConfigMeta()
        {
            // Every registered property maps to a column of INF_SECURITY, so a column must exist
            // for each of the fourteen properties.
            this.Meta.MapTable("INF_SECURITY").MapAllProperties();
			// EnablePhantoms follows the table mapping, as in the other download configs.
			base.Meta.EnablePhantoms();
        }
    }
}
