/*
 * Maps QMInspectBillInf to the INF_QM_INF table, with its registered properties as columns, and
 * enables phantoms for the entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download.QMInspectBills
{
    /******************************
    * WMS 8 C#/实体定义/插件扩展域划分	*
    * --------------------------	*
    * 类型名：QMInspectBillInfConfig		*
    * 父类型：EntityConfig		*
    ******************************/
    /// <summary>
    /// QMInspectBill配置类
    /// </summary>
    class QMInspectBillInfConfig : EntityConfig<QMInspectBillInf>
    {
        /// <summary>
        /// 配置MetaData
        /// </summary>
        protected override void ConfigMeta()
        {
            // The table name is the only name given here; each column comes from a registered
            // property, so adding one to QMInspectBillInf adds its column.
            this.Meta.MapTable("INF_QM_INF").MapAllProperties();
			base.Meta.EnablePhantoms();
        }
    }
}
