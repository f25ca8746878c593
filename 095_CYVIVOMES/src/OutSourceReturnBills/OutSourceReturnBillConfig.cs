/*
 * Maps OutSourceReturnBill to table OS_RETURN_BILL, covering all properties except CanReturnQty,
 * with phantoms enabled.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.OutSourceReturnBills
{
    /// <summary>
    /// 委外领退数据表 数据实体 表：OS_RETURN_BILL  配置类
    ///</summary>
    class OutSourceReturnBillConfig : EntityConfig<OutSourceReturnBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("OS_RETURN_BILL").MapAllProperties();
            // Runs after MapAllProperties, so it removes this one column.
            Meta.Property(OutSourceReturnBill.CanReturnQtyProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
