/*
 * Maps appointments to table ASN_SCHEDULE. It widens the address and cancel-reason columns to 4000
 * characters and the company-name columns to 480, then enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    partial class OutRetAsnScheduleConfig : EntityConfig<OutRetAsnSchedule>
    {
        #region  ASN

        /// <summary>
        /// Mapping all properties comes first, so that the length settings apply to mapped columns.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 映射数据表
            Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
            // Warehouse delivery address, up to 4000 characters.
            Meta.Property(BaseAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);
            // Warehouse company name, up to 480 characters.
            Meta.Property(BaseAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);
            //供应商公司名称  
            Meta.Property(BaseAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);
            //取消原因 
            Meta.Property(BaseAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);

            // 虚似数据库表
            Meta.EnablePhantoms();
        }
        #endregion
    }
}
