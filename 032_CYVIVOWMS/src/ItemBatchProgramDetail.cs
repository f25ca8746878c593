/*
 * Child record of a batch program that describes one lot attribute: its code, name and
 * description, receive and outbound verification flags, mixing bans for receiving and sending,
 * sort position, data type and input control. It also holds an optional catalog type reference and
 * a required parent program reference. Each property stores its value through a static registered
 * property field, and each getter and setter passes that field to GetProperty or SetProperty. The
 * config class and the query ordering in the module both rely on these fields (CodeProperty,
 * NameProperty, ItemBatchProgramIdProperty, OrderIndexProperty).
 */
using System;
using CYVIVO.Common.Catalogs;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;
using CYVIVO.ObjectModel.Validation;
using INV = CYVIVO.Inventory;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 物料批次方案明细
    /// </summary>
    [Serializable]
    [ChildEntity]
   [Label(@"物料批次方案明细")]
    [DisplayMember("Code")]
    public class ItemBatchProgramDetail : DataEntity
    {
        #region 属性

        #region Code
        /// <summary>
        /// 获取或设置 编码
        /// </summary>
        [Label(@"编码")]
        [Required]
        [MaxLength(80)]
        public string Code
        {
            // The config's NotDuplicate rule checks Code only within one parent program, so the
            // Required and MaxLength(80) attributes are the only limits here.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }


        /// <summary>
        /// Code 属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<string> CodeProperty = P<ItemBatchProgramDetail>.Register(e => e.Code);
        #endregion


        #region Name
        /// <summary>
        /// 获取或设置 名称
        /// </summary>
        [Label(@"名称")]
        [Required]
        [MaxLength(80)]
        public string Name
        {
            // The config maps this column with length 22, while this attribute allows up to 80
            // characters.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }


        /// <summary>
        /// Name 属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<string> NameProperty = P<ItemBatchProgramDetail>.Register(e => e.Name);
        #endregion


        #region Description
        /// <summary>
        /// 获取或设置 说明
        /// </summary>
        [Label(@"说明")]
        [MaxLength(80)]
        public string Description
        {
            // Optional, unlike Code and Name, because it has no Required attribute.
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }


        /// <summary>
        /// Description 属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<string> DescriptionProperty = P<ItemBatchProgramDetail>.Register(e => e.Description);
        #endregion

        #region ReceiveVerification
        /// <summary>
        /// 获取或设置 收货验收
        /// </summary>
        [Label(@"收货验收")]
        public bool ReceiveVerification
        {
            // Stored as a plain bool, so a new detail starts as false until set.
            get { return GetProperty(ReceiveVerificationProperty); }
            set { SetProperty(ReceiveVerificationProperty, value); }
        }


        /// <summary>
        /// ReceiveVerification属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<bool> ReceiveVerificationProperty = P<ItemBatchProgramDetail>.Register(e => e.ReceiveVerification);
        #endregion

        #region OutVerification
        /// <summary>
        /// 获取或设置 出库验收
        /// </summary>
        [Label(@"出库验收")]
        public bool OutVerification
        {
            // Kept apart from ReceiveVerification, so the receive and outbound checks can be
            // switched on independently.
            get { return GetProperty(OutVerificationProperty); }
            set { SetProperty(OutVerificationProperty, value); }
        }


        /// <summary>
        /// OutVerification属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<bool> OutVerificationProperty = P<ItemBatchProgramDetail>.Register(e => e.OutVerification);
        #endregion

        #region ForbidMixReceive
        /// <summary>
        /// 获取或设置 禁止混收
        /// </summary>
        [Label(@"禁止混收")]
        public bool ForbidMixReceive
        {
            // Receive-side mixing ban; the send-side ban is stored in a separate ForbidMixSend
            // flag.
            get { return GetProperty(ForbidMixReceiveProperty); }
            set { SetProperty(ForbidMixReceiveProperty, value); }
        }


        /// <summary>
        /// ForbidMixReceive属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<bool> ForbidMixReceiveProperty = P<ItemBatchProgramDetail>.Register(e => e.ForbidMixReceive);
        #endregion

        #region ForbidMixSend
        /// <summary>
        /// 获取或设置 禁止混发
        /// </summary>
        [Label(@"禁止混发")]
        public bool ForbidMixSend
        {
            get { return GetProperty(ForbidMixSendProperty); }
            set { SetProperty(ForbidMixSendProperty, value); }
        }


        /// <summary>
        /// ForbidMixSend属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<bool> ForbidMixSendProperty = P<ItemBatchProgramDetail>.Register(e => e.ForbidMixSend);
        #endregion

        #region OrderIndex
        /// <summary>
        /// 获取或设置 排序索引
        /// </summary>
        [Label(@"排序索引")]
        public int OrderIndex
        {
            // The module's query hook replaces any requested ordering for this entity with this
            // value ascending. Detail lists therefore come back sorted by OrderIndex. For example,
            // indexes 3, 1, 2 are returned as 1, 2, 3.
            get { return GetProperty(OrderIndexProperty); }
            set { SetProperty(OrderIndexProperty, value); }
        }


        /// <summary>
        /// OrderIndex属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<int> OrderIndexProperty = P<ItemBatchProgramDetail>.Register(e => e.OrderIndex);
        #endregion

        #region Type
        /// <summary>
        /// 获取或设置 类型
        /// </summary>
        [Label(@"类型")]
        public DataType Type
        {
            // The DataType enum is stored directly as the property value, with no reference
            // lookup.
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }


        /// <summary>
        /// Type属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<DataType> TypeProperty = P<ItemBatchProgramDetail>.Register(e => e.Type);
        #endregion


        #region InputType
        /// <summary>
        /// 获取或设置 输入控制
        /// </summary>
        [Label(@"输入控制")]
        public InputType InputType
        {
            // Stored as an InputType enum value. LotData keeps a list of the same enum,
            // IsVisibleLotList.
            get { return GetProperty(InputTypeProperty); }
            set { SetProperty(InputTypeProperty, value); }
        }


        /// <summary>
        /// InputType属性定义
        /// </summary>
        public static readonly CYVIVO.Domain.Property<InputType> InputTypeProperty = P<ItemBatchProgramDetail>.Register(e => e.InputType);
        #endregion


        #region CatalogType
        /// <summary>
        /// 获取或设置 用户自定义属性
        /// </summary>
        public double? CatalogTypeId
        {
            // Nullable id with a Normal reference, so a detail may have no catalog type at all. In
            // that case the id reads back as null.
            get { return this.GetRefNullableId(CatalogTypeIdProperty); }
            set { this.SetRefNullableId(CatalogTypeIdProperty, value); }
        }
        /// <summary>
        /// CatalogTypeIds 属性定义
        /// </summary>
        public static readonly IRefIdProperty CatalogTypeIdProperty = P<ItemBatchProgramDetail>.RegisterRefId(e => e.CatalogTypeId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置 用户自定义属性引用
        /// </summary>
        public CatalogType CatalogType
        {
            // Registered against CatalogTypeIdProperty, so this entity reference and the id above
            // describe the same link.
            get { return this.GetRefEntity(CatalogTypeProperty); }
            set { this.SetRefEntity(CatalogTypeProperty, value); }
        }
        /// <summary>
        /// CatalogType 属性定义
        /// </summary>
        public static readonly RefEntityProperty<CatalogType> CatalogTypeProperty = P<ItemBatchProgramDetail>.RegisterRef(e => e.CatalogType, CatalogTypeIdProperty);
        #endregion

        #region ItemBatchProgram
        /// <summary>
        /// 获取或设置 物料批次方案
        /// </summary>
        public double ItemBatchProgramId
        {
            // Non-nullable id registered with ReferenceType.Parent. Together with the ChildEntity
            // attribute, this ties every detail to exactly one owning program. The duplicate-code
            // rule also uses this id.
            get { return this.GetRefId(ItemBatchProgramIdProperty); }
            set { this.SetRefId(ItemBatchProgramIdProperty, value); }
        }
        /// <summary>
        /// ItemBatchProgramId 属性定义
        /// </summary>
        public static readonly IRefIdProperty ItemBatchProgramIdProperty = P<ItemBatchProgramDetail>.RegisterRefId(e => e.ItemBatchProgramId, ReferenceType.Parent);

        /// <summary>
        /// 获取或设置 物料批次方案引用
        /// </summary>
        public ItemBatchProgram ItemBatchProgram
        {
            // Entity form of the parent link, registered against ItemBatchProgramIdProperty.
            get { return this.GetRefEntity(ItemBatchProgramProperty); }
            set { this.SetRefEntity(ItemBatchProgramProperty, value); }
        }
        /// <summary>
        /// ItemBatchProgram 属性定义
        /// </summary>
        public static readonly RefEntityProperty<ItemBatchProgram> ItemBatchProgramProperty = P<ItemBatchProgramDetail>.RegisterRef(e => e.ItemBatchProgram, ItemBatchProgramIdProperty);
        #endregion
        #endregion
    }
}
