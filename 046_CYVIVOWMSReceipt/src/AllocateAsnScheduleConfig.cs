/*
 * Maps AllocateAsnSchedule to ASN_SCHEDULE with every property as a column. It then sets column
 * lengths for four text fields, 4000 for the delivery address and cancel reason and 480 for the
 * two company names, and switches on phantoms.
 */
using CYVIVO;
using CYVIVO.WMS.Receipt;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    class AllocateAsnScheduleConfig : EntityConfig<AllocateAsnSchedule>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ASN_SCHEDULE").MapAllProperties();
            this.Meta.Property(AllocateAsnSchedule.WhDeliveryAddressProperty).ColumnMeta.HasLength(4000);//交货地点
            this.Meta.Property(AllocateAsnSchedule.WhCompanyProperty).ColumnMeta.HasLength(480);//交货公司
            this.Meta.Property(AllocateAsnSchedule.DeliveryCompanyProperty).ColumnMeta.HasLength(480);//客户公司
            this.Meta.Property(AllocateAsnSchedule.CancelReasonProperty).ColumnMeta.HasLength(4000);//取消原因
            this.Meta.EnablePhantoms();  //启用Phantom属性
        }
    }
}
