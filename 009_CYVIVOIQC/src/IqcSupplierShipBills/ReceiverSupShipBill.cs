/*
 * Defines the non-supplier-side supplier shipment inspection bill and its two child types, detail
 * lines and attachments, on top of SupplierShipBill and the shared attachment base classes. The
 * bill holds both children as lists registered through GetLazyList. Detail lines point back to the
 * bill through a parent reference id stored in a prefixed column. BillDetails and ContextSourceId
 * expose the details and the supplier id to code written against the base bill type. Each
 * configuration class either runs only its base configuration or adds one setting to it.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Common;
using CYVIVO.Common.Prints;
using CYVIVO.DataAuth;
using System;
using CYVIVO.Domain;
using CYVIVO.IQC.Common;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 描述了非供方供应商出货检验单的类。
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ReceiverSubShipBillCriteria))]
    [BillPrintable(typeof(ReceiverSupShipBillPrintable))]
    [DisplayMember(nameof(No))]
    [Label("供应商出货检验（非供方）")]
    public class ReceiverSupShipBill : SupplierShipBill
    {
        #region 属性

        #region 检验明细
        /// <summary>
        /// 检验明细的属性定义。
        /// </summary>
        [Label("检验明细")]
        public static readonly ListProperty<EntityList<ReceiverSupShipBillDetail>> DetailListProperty = P<ReceiverSupShipBill>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 检验明细。
        /// </summary>
        public EntityList<ReceiverSupShipBillDetail> DetailList
        {
            // The list comes from the value registered for DetailListProperty through GetLazyList,
            // not from a field of this class.
            get { return GetLazyList(DetailListProperty); }
        }
        #endregion

        /// <summary>
        /// 获取单据的上下文数据源标识【供应商标识】。
        /// </summary>
        public override double ContextSourceId
        {
            // For this bill kind the context source is the supplier, so any code that scopes a
            // bill by ContextSourceId works with SupplierId here.
            get { return SupplierId; }
        }

        /// <summary>
        ///检验明细的集合
        /// </summary>
        public override EntityList BillDetails
        {
            // Hands DetailList to code that only knows the base bill, typed as the non-generic
            // EntityList.
            get { return DetailList; }
        }

        #region 附件清单
        /// <summary>
        /// 附件清单的属性定义。
        /// </summary>
        [Label("附件清单")]
        public static readonly ListProperty<EntityList<ReceiverSupShipBillAttachment>> SupplierShipBillAttachmentListProperty = P<ReceiverSupShipBill>.RegisterList(e => e.SupplierShipBillAttachmentList);

        /// <summary>
        /// 附件清单。
        /// </summary>
        public EntityList<ReceiverSupShipBillAttachment> SupplierShipBillAttachmentList
        {
            get { return GetLazyList(SupplierShipBillAttachmentListProperty); }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// “供应商出货检定(非供方)”对应的实体元数据配置
    /// </summary>
    internal class ReceiverSupShipBillConfig : SupplierShipBillConfig
    {
        protected override void ConfigMeta()
        {
            // Adds nothing of its own, so this bill is mapped exactly as SupplierShipBillConfig
            // configures it.
            base.ConfigMeta();
        }
    }

    /// <summary>
    /// 描述了供应商出货检验单附件的类。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(FileName))]
    [Label("供应商出货检验单附件")]
    public class ReceiverSupShipBillAttachment : CYVIVO.Common.Attachments.Attachment<ReceiverSupShipBill>
    {
    }

    /// <summary>
    /// “供应商出货检验单附件”对应的持久化策略。
    /// </summary>
    [DataProvider(typeof(IqcEntityDataProvider))]
    public class ReceiverSupShipBillAttachmentRepository : CYVIVO.Common.Attachments.AttachmentRepository<ReceiverSupShipBillAttachment>
    {
    }

    /// <summary>
    /// “附件清单”对应的实体元数据配置。
    /// </summary>
    internal class ReceiverSupShipBillAttachmentConfig : CYVIVO.Common.Attachments.AttachmentEntityConfig<ReceiverSupShipBillAttachment>
    {
        protected override void ConfigMeta()
        {
            base.ConfigMeta();
            // After the shared attachment mapping, a discriminator is enabled with the text
            // SupplierShipBill, which is what nameof yields here.
            Meta.EnableDiscriminator(nameof(SupplierShipBill));
        }
    }

    /// <summary>
    /// 描述了非供方供应商出货检验明细的类。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember(nameof(InspectItemName))]
    [Label("非供方供应商出货检验明细（非供方）")]
    public class ReceiverSupShipBillDetail : SupplierShipBillDetail
    {
        #region 属性

        #region 供应商出货检验Id
        /// <summary>
        /// 供应商出货检验单Id的属性定义。
        /// </summary>
        [Label("非供方供应商出货检验单")]
        public static readonly IRefIdProperty SupplierShipBillIdProperty = P<ReceiverSupShipBillDetail>.RegisterRefId<double>(e => e.SupplierShipBillId, ReferenceType.Parent);

        /// <summary>
        /// 非供方供应商出货检验单Id。
        /// </summary>
        [Column(IqcEntityDataProvider.DtlColumnPrefix + "SUPSHIPBILL_ID")]
        [ChildKey]
        public double SupplierShipBillId
        {
            // The parent id is stored in the column formed from DtlColumnPrefix followed by
            // SUPSHIPBILL_ID. Because it is registered with ReferenceType.Parent and marked
            // ChildKey, this id ties each detail row to its ReceiverSupShipBill.
            get { return GetRefId(SupplierShipBillIdProperty); }
            set { SetRefId(SupplierShipBillIdProperty, value); }
        }
        #endregion

        #region 非供方供应商出货检验单
        /// <summary>
        /// 非供方供应商出货检验单的属性定义。
        /// </summary>
        public static readonly RefEntityProperty<ReceiverSupShipBill> SupplierShipBillProperty = P<ReceiverSupShipBillDetail>.RegisterRef(e => e.SupplierShipBill, SupplierShipBillIdProperty);

        /// <summary>
        /// 非供方供应商出货检验单。
        /// </summary>
        public ReceiverSupShipBill SupplierShipBill
        {
            // SupplierShipBillProperty is registered on SupplierShipBillIdProperty, so setting the
            // bill here and setting SupplierShipBillId act on the same reference.
            get { return GetRefEntity(SupplierShipBillProperty); }
            set { SetRefEntity(SupplierShipBillProperty, value); }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// “供应商出货检定(非供方)明细”对应的实体元数据配置。
    /// </summary>
    internal class ReceiverSupShipBillDetailConfig : SupplierShipBillDetailConfig
    {
        protected override void ConfigMeta()
        {
            // Only the base detail configuration runs; this subclass adds no mapping of its own.
            base.ConfigMeta();
        }
    }
}
