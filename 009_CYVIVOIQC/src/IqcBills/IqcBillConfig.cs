/*
 * Maps IqcBill to the IQC_BILL table and adjusts the column rules that the property attributes
 * leave open.
 */
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Warehouses;
namespace CYVIVO.IQC.IqcBills
{
    /// <summary>
    /// 来料检验单配置
    /// </summary>
    public class IqcBillConfig : EntityConfig<IqcBill>
    {
        protected override void ConfigMeta()
        {            
            Meta.MapTable("IQC_BILL").MapAllProperties(); // 映射表
            // MasterBillId points back into the same table. Its foreign key is ignored and the
            // column made optional, so bills with no master keep a null value.
            base.Meta.Property(IqcBill.MasterBillIdProperty).ColumnMeta.IgnoreFK();
            base.Meta.Property(IqcBill.MasterBillIdProperty).ColumnMeta.IsRequired = false;
            base.Meta.Property(IqcBill.RejectedReasonProperty).ColumnMeta.HasLength(2000);
            base.Meta.Property(IqcBill.LotProperty).ColumnMeta.HasLength(3000);
            // BatchNo, Memo, FailedListAuditorsDisplay and CreateDate are inherited from the base
            // bill. These settings apply only to this table.
            base.Meta.Property(IqcBill.BatchNoProperty).ColumnMeta.HasLength(3000);
            base.Meta.Property(IqcBill.AsnNoProperty).ColumnMeta.HasLength(3000);
            base.Meta.Property(IqcBill.PoNoProperty).ColumnMeta.HasLength(3000);
            base.Meta.Property(IqcBill.MemoProperty).ColumnMeta.HasLength(400);
            // FailedListAuditorsDisplay gets no column, so its value is not stored in IQC_BILL.
            base.Meta.Property(IqcBill.FailedListAuditorsDisplayProperty).DontMapColumn();
            base.Meta.EnablePhantoms();

            #region DbIndex
            // Adds a database index on the inherited CreateDate column.
            base.Meta.Property(IqcBill.CreateDateProperty).ColumnMeta.HasIndex();
            #endregion
        }
    }
}
