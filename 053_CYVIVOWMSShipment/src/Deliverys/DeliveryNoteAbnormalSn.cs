/*
 * Holds one abnormal-inspection detail line that belongs to a delivery note, tying a roll number,
 * a barcode and its parent barcode to an item, together with an overall judgment and a handling
 * plan. Each value lives in a statically registered managed property, and the instance getters and
 * setters read and write it through GetProperty/SetProperty or GetRefId/GetRefEntity. References
 * come in pairs: a double-keyed id property, and an entity property registered against that id.
 * ItemCode and ItemName are read-only views computed through the Item reference.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using DisplayAttribute = System.ComponentModel.DataAnnotations.DisplayAttribute;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// 交货单检验异常明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("交货单检验异常明细")]
    public partial class DeliveryNoteAbnormalSn : DataEntity
    {

        #region 交货单Id

        /// <summary>
        /// <see cref="DeliveryNoteId"/> 的属性信息。
        /// </summary>
        [Label("交货单Id")]
        public static readonly IRefIdProperty DeliveryNoteIdProperty =
            P<DeliveryNoteAbnormalSn>.RegisterRefId<double>(e => e.DeliveryNoteId, ReferenceType.Parent);

        /// <summary>
        /// 获取或设置相应的 交货单。
        /// </summary>
        [Display]
        public double DeliveryNoteId
        {
            get { return GetRefId(DeliveryNoteIdProperty); }
            set { SetRefId(DeliveryNoteIdProperty, value); }
        }

        /// <summary>
        /// Registered against DeliveryNoteIdProperty, so the entity it returns is the one keyed by
        /// DeliveryNoteId. ReferenceType.Parent on that id marks the note as this child's owner.
        /// </summary>
        public static readonly RefEntityProperty<DeliveryNote> DeliveryNoteProperty =
    P<DeliveryNoteAbnormalSn>.RegisterRef(e => e.DeliveryNote, DeliveryNoteIdProperty);

        /// <summary>
        /// 获取或设置相应的交货单。
        /// </summary>
        public DeliveryNote DeliveryNote
        {
            get { return GetRefEntity(DeliveryNoteProperty); }
            set { SetRefEntity(DeliveryNoteProperty, value); }
        }

        #endregion

        #region 物料

        /// <summary>
        /// Unlike the delivery-note key, the item key is registered as ReferenceType.Normal: a
        /// plain reference, not the owner.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty =
            P<DeliveryNoteAbnormalSn>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置相应的物料Id。
        /// </summary>
        [Display]
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the item reference, paired with ItemIdProperty; ItemCode and ItemName
        /// below read through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
    P<DeliveryNoteAbnormalSn>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 获取或设置相应的物料。
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion
        #region 卷号

        /// <summary>
        /// Roll number kept as free text; this class applies no format check to it.
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty =
    P<DeliveryNoteAbnormalSn>.Register(e => e.VolumeNoSortie);

        /// <summary>
        /// 获取或设置 卷号。
        /// </summary>
        [Display]
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
            set { SetProperty(VolumeNoSortieProperty, value); }
        }
        #endregion

        #region 综合判定
        /// <summary>
        /// Nullable, so a line can exist with no overall judgment recorded; null means none has
        /// been set.
        /// </summary>
        [Label("综合判定")]
        public static readonly Property<ResultJudgmentEnum?> ResultJudgmentProperty =
            P<DeliveryNoteAbnormalSn>.Register(e => e.ResultJudgment);

        /// <summary>
        /// 获取或设置 综合判定。
        /// </summary>
        [Display]
        public ResultJudgmentEnum? ResultJudgment
        {
            get { return GetProperty(ResultJudgmentProperty); }
            set { SetProperty(ResultJudgmentProperty, value); }
        }

        #endregion
        #region 处理方案
        /// <summary>
        /// Also nullable, and set independently of ResultJudgment; nothing in this class ties the
        /// two together.
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> DealScenariosProperty =
            P<DeliveryNoteAbnormalSn>.Register(e => e.DealScenarios);

        /// <summary>
        /// 获取或设置 处理方案。
        /// </summary>
        [Display]
        public ZENNOTIAProcessMode? DealScenarios
        {
            get { return GetProperty(DealScenariosProperty); }
            set { SetProperty(DealScenariosProperty, value); }
        }

        #endregion
        #region 条码
        /// <summary>
        /// The field is named NoProperty while the property it backs is LabelNo, so code that
        /// addresses the barcode by its property object must use NoProperty.
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty =
            P<DeliveryNoteAbnormalSn>.Register(e => e.LabelNo);
        /// <summary>
        /// 获取或设置 条码。
        /// </summary>
        [Display]
        public string LabelNo
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        #endregion
        #region  上级条码

        /// <summary>
        /// Barcode of the enclosing package, stored apart from LabelNo; no link between the two is
        /// enforced here.
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty =
            P<DeliveryNoteAbnormalSn>.Register(e => e.PackageNo);

        /// <summary>
        /// 获取或设置 上级条码。
        /// </summary>
        [Display]
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
            set { SetProperty(PackageNoProperty, value); }
        }
        #endregion
        #region  物料编码 非持久
        /// <summary>
        /// RegisterView computes the value from Item.Code instead of storing it, which is why
        /// ItemCode has only a getter; it follows whatever item ItemId points to.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<DeliveryNoteAbnormalSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);

        /// <summary>
        /// 获取 物料编码。
        /// </summary>
        [Display]
        public string ItemCode { get { return GetProperty(ItemCodeProperty); } }
        #endregion
        #region  物料名称 非持久
        /// <summary>
        /// Same view pattern as ItemCode, taken from Item.Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty =
            P<DeliveryNoteAbnormalSn>.RegisterView(e => e.ItemName, p => p.Item.Name);

        /// <summary>
        /// 获取 物料名称。
        /// </summary>
        [Display]
        public string ItemName { get { return GetProperty(ItemNameProperty); } }
        #endregion
    }
}
