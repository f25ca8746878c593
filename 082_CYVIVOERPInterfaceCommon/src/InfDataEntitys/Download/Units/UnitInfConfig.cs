/*
 * Maps UnitInf to the INF_UNIT table with all its registered properties, sets an explicit Name
 * column length and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.Units
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * --------------------------  	*
    * 类型名：UnitInfConfig	     	*
    * 父类型：EntityConfig	     	*
    ******************************/
    /// <summary>
    /// UnitInf配置类
    /// </summary>
    class UnitInfConfig : EntityConfig<UnitInf>
    {
        /// <summary>
        /// 配置MetaData
        /// </summary>
        protected override void ConfigMeta()
        {
            // The length is set on Name only; Code gets no explicit length here.
            this.Meta.MapTable("INF_UNIT").MapAllProperties();
            //设置名称的长度
            this.Meta.Property(UnitInf.NameProperty).ColumnMeta.HasLength(2000);
			// Phantoms are enabled last, after the table and column settings.
			base.Meta.EnablePhantoms();
        }
    }
}
