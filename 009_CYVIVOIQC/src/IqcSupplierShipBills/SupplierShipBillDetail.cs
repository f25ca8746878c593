/*
 * A child detail line of a supplier ship inspection bill. Each line holds a lazily loaded list of
 * SupplierShipValue test values, and it exposes that list to BillDetailBase through
 * CheckValueList. The line refers to its parent SupplierShipBill through a required id, and the
 * reference entity property is registered on top of that id. SupplierShipBillDetailConfig maps the
 * entity to the IQC_SUP_SHIP_DTL table and sets the column lengths.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.QMS.Common;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.ObjectModel;


namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// Defines the supplier arrival stock inspection bill body record entity.
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("供应商出货检验明细")]
    [DisplayMember(nameof(InspectItemName))]
    public class SupplierShipBillDetail:BillDetailBase
    {
        /// <summary>
        /// 子体测试值
        /// </summary>
        [Label("测试值")]
        public static readonly ListProperty<EntityList<SupplierShipValue>> ValueListProperty = P<SupplierShipBillDetail>.RegisterList<EntityList<SupplierShipValue>>(e => e.ValueList);

        /// <summary>
        /// 子体测试值
        /// </summary>
        public EntityList<SupplierShipValue> ValueList
        {
            // The values are loaded only when first read, not when the detail line itself is
            // loaded.
            get { return GetLazyList(ValueListProperty); }
        }

        /// <summary>
        /// 重写接口方法，实现返回测试实例
        /// </summary>
        public override CYVIVO.Domain.EntityList CheckValueList
        {
            // Lets base-class code that works on CheckValueList reach this line's
            // SupplierShipValue list without knowing the concrete type.
            get { return ValueList; }
        }

        /// <summary>
        /// 供应部品质出货检查单主单Id
        /// </summary>
        [Label("供应商出货检验单")]
        public static readonly IRefIdProperty SupplierShipBillIdProperty = RegisterRefId<SupplierShipBillDetail, double>(e => e.SupplierShipBillId, ReferenceType.Required);

        /// <summary>
        /// 供应部品质出货检查单主单Id
        /// </summary>
        public double SupplierShipBillId
        {
            // Because the reference is registered as Required, a detail line has to carry a parent
            // bill id to count as valid.
            get { return GetRefId(SupplierShipBillIdProperty); }
            set { SetRefId(SupplierShipBillIdProperty, value); }
        }

        /// <summary>
        /// Identifies the SupplierShipBill property.
        /// </summary>
        public static readonly RefEntityProperty<SupplierShipBill> SupplierShipBillProperty = RegisterRef<SupplierShipBillDetail, SupplierShipBill>(e => e.SupplierShipBill, SupplierShipBillIdProperty);

        /// <summary>
        /// 供应部品质出货检查单主单
        /// </summary>
        public SupplierShipBill SupplierShipBill
        {
            // Reads and writes the parent through SupplierShipBillProperty, which is registered on
            // SupplierShipBillIdProperty, so setting either one keeps the other in step.
            get { return GetRefEntity(SupplierShipBillProperty); }
            set { SetRefEntity(SupplierShipBillProperty, value); }
        }

        /// <summary>
        /// 子体实体类初始化构造函数
        /// </summary>
        public SupplierShipBillDetail()
        {

        }
    }


    /// <summary>
    /// 供应部品检验单体实体配置
    /// </summary>
    internal class SupplierShipBillDetailConfig : CYVIVO.MetaModel.EntityConfig<SupplierShipBillDetail>
    {
        /// <summary>
        /// Maps every property except the two joined defect-code properties, so those two get no
        /// column. The listed text columns are widened to 400, 2000 or 4000 characters, and phantom
        /// (dynamic) properties are turned off for this table.
        /// </summary>
        protected override void ConfigMeta()
        {
            //映射数据表
            Meta.MapTable("IQC_SUP_SHIP_DTL")
                //映射属性到多列
              .MapAllPropertiesExcept(BillDetailBase.JoinDefectCodesProperty, BillDetailBase.JoinDefectCodeDescriptionsProperty)
              .HasLength(Meta.Property(SupplierShipBillDetail.DefectDescriptionProperty).ColumnMeta, 2000)
              .HasLength(Meta.Property(SupplierShipBillDetail.RemarkProperty).ColumnMeta, 400)
              .HasLength(Meta.Property(SupplierShipBillDetail.InspectionBasisProperty).ColumnMeta, 2000)
              .HasLength(Meta.Property(SupplierShipBillDetail.TechnicalRequirementsProperty).ColumnMeta, 2000)
              .HasLength(Meta.Property(SupplierShipBillDetail.DefectCodesProperty).ColumnMeta, 4000)
              //禁用动态灵活属性
              .DisablePhantoms();


        }
    }
}
