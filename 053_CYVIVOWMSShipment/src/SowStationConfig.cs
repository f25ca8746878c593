/*
 * Maps SowStation to the SOW_STATION table with all of its properties and enables phantom objects
 * for the entity.
 */
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 实体配置类：播种工位
    /// </summary>
    internal class SowStationConfig : EntityConfig<SowStation>
    {
        protected override void ConfigMeta()
        {
            base.Meta.MapTable("SOW_STATION").MapAllProperties();

            #region 自动生成的幻影定义代码

            //自动启用幻影对象。自己可调整到合适的位置(只在此一处启用)。
            this.Meta.EnablePhantoms();
            #endregion

        }
    }

}
