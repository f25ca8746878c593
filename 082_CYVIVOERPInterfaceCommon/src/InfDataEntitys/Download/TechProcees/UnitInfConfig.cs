/*
 * Configures ProcessInf, the generic argument, not a unit entity. It maps ProcessInf to
 * INF_PROCESS, gives the Name column an explicit length and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.TechProcees
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * --------------------------	*
    * 类型名：UnitInfConfig		*
    * 父类型：EntityConfig		*
    ******************************/
    /// <summary>
    /// ProcessInf配置类
    /// </summary>
    class UnitInfConfig : EntityConfig<ProcessInf>
    {
        /// <summary>
        /// 配置MetaData
        /// </summary>
        protected override void ConfigMeta()
        {
            // Name is the only column given an explicit length, and Code keeps whatever the
            // mapping assigns.
            this.Meta.MapTable("INF_PROCESS").MapAllProperties();

            //设置名称的长度
            this.Meta.Property(ProcessInf.NameProperty).ColumnMeta.HasLength(2000);
			// Phantoms are enabled after mapping, in the same order as the other interface-table
			// configs.
			base.Meta.EnablePhantoms();
        }
    }
}
