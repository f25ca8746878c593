/*
 * Defines one box row of a packing requirement bill as a child entity, plus the configuration that
 * maps it to a table. Each value is a registered managed property. Stored fields such as box code,
 * mark number, box state and battery count go through GetProperty and SetProperty. The bill, the
 * requirement line and the carton specification are reached through id and entity accessors. View
 * properties, which the shown accessors only read, follow paths such as the bill's customer or the
 * carton item. Two child lists hold item rows and label rows, and the config stores every property
 * in PKG_REQ_BILL_BOX_DTL except the available box quantity.
 */
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.ShippingBoxs;
using System;
using System.Linq.Expressions;
namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	///<summary>
	///装箱明细
	///</summary>
	[Serializable]
	[ChildEntity]
	[Label("装箱明细")]
	public partial class PackingRequireBoxDetail : DataEntity
    {
        #region 属性

        ///<summary>
        ///获取或设置 箱编号
        ///</summary>
        [Label("箱编号")]
        public static readonly Property<int> IndexProperty = P<PackingRequireBoxDetail>.Register<int>(e => e.BoxIndex);

        ///<summary>
        ///获取或设置 箱码号
        ///</summary>
        [Label("箱码号")]
        public static readonly Property<string> NoProperty = P<PackingRequireBoxDetail>.Register<string>(e => e.No);
        /// <summary>
        /// Box code string, passed straight to and from the property store with no format check in
        /// these accessors.
        /// </summary>
        public string No
        {
            get { return GetProperty<string>(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }

        ///<summary>
        ///获取或设置 包装规格
        ///</summary>
        public static readonly IRefIdProperty CartonPackSpecificationIdProperty = P<PackingRequireBoxDetail>.RegisterRefId<double>(e => e.CartonPackSpecificationId, ReferenceType.Normal);
        /// <summary>
        /// The nullable getter and setter let this id be null when no carton specification is
        /// linked, unlike the bill and requirement-line ids further down, which use the
        /// non-nullable GetRefId.
        /// </summary>
        public double? CartonPackSpecificationId
        {
            get { return GetRefNullableId(CartonPackSpecificationIdProperty); }
            set { SetRefNullableId(CartonPackSpecificationIdProperty, value); }
        }

        /// <summary>
        /// Entity side of the same carton specification reference. The code, name, model, bubble
        /// weight and volume view properties below all follow this reference to its Code or Item
        /// fields.
        /// </summary>
        public CartonPackSpecification CartonPackSpecification
        {
            get { return GetRefEntity(CartonPackSpecificationProperty); }
            set { this.SetRefEntity(CartonPackSpecificationProperty, value); }
        }


        ///<summary>
        ///获取或设置 唛头号
        ///</summary>
        [Label("唛头号")]
        public static readonly Property<string> MarkNoProperty = P<PackingRequireBoxDetail>.Register<string>(e => e.MarkNo);
        public string MarkNo
        {
            get { return GetProperty<string>(MarkNoProperty); }
            set { this.SetProperty(MarkNoProperty, value); }
        }


        ///<summary>
        ///获取或设置 箱状态
        ///</summary>
        [Label("箱状态")]
        public static readonly Property<BoxState> BoxStateProperty = P<PackingRequireBoxDetail>.Register<BoxState>(e => e.BoxState);
        public BoxState BoxState
        {
            get { return GetProperty<BoxState>(BoxStateProperty); }
            set { this.SetProperty(BoxStateProperty, value); }
        }

        ///<summary>
        ///获取或设置 打印次数
        ///</summary>
        [Label("打印次数")]
        public static readonly Property<int> PrintCountProperty = P<PackingRequireBoxDetail>.Register<int>(e => e.PrintCount);

        ///<summary>
        ///获取或设置 可装箱数
        ///</summary>
        [Label("可装箱数")]
        public static readonly Property<decimal> BoxQtyProperty = P<PackingRequireBoxDetail>.Register<decimal>(e => e.BoxQty);

        /// <summary>
        /// Non-nullable id of the owning bill. The PackingState, customer and remark view
        /// properties below all read through PackingRequireBill.
        /// </summary>
        public double PackingRequireBillId
        {
            get { return GetRefId(PackingRequireBillIdProperty); }
            set { SetRefId(PackingRequireBillIdProperty, value); }
        }

        public PackingRequireBill PackingRequireBill
        {
            get { return GetRefEntity(PackingRequireBillProperty); }
            set { this.SetRefEntity(PackingRequireBillProperty, value); }
        }

        ///<summary>
        ///获取或设置 需求明细
        ///</summary>
        [Label("需求明细")]
        public static readonly IRefIdProperty PackingRequireDetailIdProperty = P<PackingRequireBoxDetail>.RegisterRefId<double>(e => e.PackingRequireDetailId, ReferenceType.Normal);
        /// <summary>
        /// Id of the requirement line this box belongs to, registered above as a normal reference.
        /// Like the bill id, it is read with GetRefId, so it has no null state.
        /// </summary>
        public double PackingRequireDetailId
        {
            get { return GetRefId(PackingRequireDetailIdProperty); }
            set { SetRefId(PackingRequireDetailIdProperty, value); }
        }

        /// <summary>
        /// The IsMachine view property at the end of the class reads through this reference.
        /// </summary>
        public PackingRequireDetail PackingRequireDetail
        {
            get { return GetRefEntity(PackingRequireDetailProperty); }
            set { this.SetRefEntity(PackingRequireDetailProperty, value); }
        }

        ///<summary>
        ///获取 物料明细列表
        ///</summary>
        public static readonly ListProperty<EntityList<PackingRequireBoxDetailItem>> ItemDetailListProperty = P<PackingRequireBoxDetail>.RegisterList<EntityList<PackingRequireBoxDetailItem>>(e => e.ItemDetailList);

        ///<summary>
        ///获取 标签明细列表
        ///</summary>
        public static readonly ListProperty<EntityList<PackingRequireBoxDetailLabel>> LabelDetailListProperty = P<PackingRequireBoxDetail>.RegisterList<EntityList<PackingRequireBoxDetailLabel>>(e => e.LabelDetailList);
        /// <summary>
        /// Getter only, so callers work on the list returned by GetLazyList instead of replacing
        /// it. The label rows are fetched lazily, on first access.
        /// </summary>
        public EntityList<PackingRequireBoxDetailLabel> LabelDetailList
        {
            get { return GetLazyList(LabelDetailListProperty); }
        }

       ///<summary>
       ///电池数量
       ///</summary>
        [Label("电池数量")]
        public static readonly Property<int> BatteryQtyProperty = P<PackingRequireBoxDetail>.Register<int>(e => e.BatteryQty);
        /// <summary>
        /// Battery count kept per box; unlike BoxQty, it has a column because the config does not
        /// exclude it.
        /// </summary>
        public int BatteryQty
        {
            get { return GetProperty<int>(BatteryQtyProperty); }
            set { this.SetProperty(BatteryQtyProperty, value); }
        }

        ///<summary>
        ///获取 纸箱编码
        ///</summary>
        [Label("纸箱编码")]
        public static readonly Property<string> CartonPackSpecificationCodeProperty = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.CartonPackSpecificationCode, p => p.CartonPackSpecification.Code);
        /// <summary>
        /// Read-only view of CartonPackSpecification.Code. To change it, change the carton
        /// specification reference.
        /// </summary>
        public string CartonPackSpecificationCode
        {
            get { return GetProperty(CartonPackSpecificationCodeProperty); }
        }

        ///<summary>
        ///获取 纸箱名称
        ///</summary>
        [Label("纸箱名称")]
        public static readonly Property<string> CartonPackSpecificationNameProperty = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.CartonPackSpecificationName, p => p.CartonPackSpecification.Item.Name);
        /// <summary>
        /// Goes one level past the specification, through its Item, to the item name. The model
        /// value below and the bubble weight and volume views use the same Item.
        /// </summary>
        public string CartonPackSpecificationName
        {
            get { return GetProperty(CartonPackSpecificationNameProperty); }
        }

        ///<summary>
        ///获取 纸箱规格
        ///</summary>
        [Label("纸箱规格")]
        public static readonly Property<string> CartonPackSpecificationModelProperty = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.CartonPackSpecificationModel, p => p.CartonPackSpecification.Item.SpecificationModel);
        public string CartonPackSpecificationModel
        {
            get { return GetProperty(CartonPackSpecificationModelProperty); }
        }

        ///<summary>
        ///获取或设置 泡重
        ///</summary>
        [Label("泡重")]
        public static readonly Property<decimal?> BubbleWeightProperty = P<PackingRequireBoxDetail>.RegisterView<decimal?>(e => e.BubbleWeight, p => p.CartonPackSpecification.Item.BubbleWeight);

        ///<summary>
        ///获取 体积
        ///</summary>
        [Label("体积")]
        public static readonly Property<decimal?> VolumeProperty = P<PackingRequireBoxDetail>.RegisterView<decimal?>(e => e.Volume, p => p.CartonPackSpecification.Item.Volume);

        ///<summary>
        ///获取 装箱状态
        ///</summary>
        [Label("装箱状态")]
        public static readonly Property<PackingState> PackingStateProperty = P<PackingRequireBoxDetail>.RegisterView<PackingState>(e => e.PackingState, p => p.PackingRequireBill.PackingState);
        /// <summary>
        /// Mirrors the bill's PackingState, so every box of one bill reports the same value.
        /// BoxState above is the value kept per box.
        /// </summary>
        public PackingState PackingState
        {
            get { return GetProperty(PackingStateProperty); }
        }

        ///<summary>
        ///获取 客户编码
        ///</summary>
        [Label("客户编码")]
        public static readonly Property<string> CustomerCodeProperty = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.CustomerCode, p => p.PackingRequireBill.Customer.Code);
        /// <summary>
        /// Customer code, name and short name all come from PackingRequireBill.Customer, so all
        /// boxes of one bill show the same customer.
        /// </summary>
        public string CustomerCode
        {
            get { return GetProperty(CustomerCodeProperty); }
        }

        ///<summary>
        ///获取 客户名称
        ///</summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.CustomerName, p => p.PackingRequireBill.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        ///<summary>
        ///获取 客户简称
        ///</summary>
        [Label("客户简称")]
        public static readonly Property<string> CustomerShortNameProperty = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.CustomerShortName, p => p.PackingRequireBill.Customer.ShortName);
        public string CustomerShortName
        {
            get { return GetProperty(CustomerShortNameProperty); }
        }

        ///<summary>
        ///获取 备注1
        ///</summary>
        [Label("备注1")]
        public static readonly Property<string> Remark1Property = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.Remark1, p => p.PackingRequireBill.Remark1);
        /// <summary>
        /// Remark1 to Remark3 copy the bill's remark of the same number. They have no setters here.
        /// </summary>
        public string Remark1
        {
            get { return GetProperty(Remark1Property); }
        }

        ///<summary>
        ///获取 备注2
        ///</summary>
        [Label("备注2")]
        public static readonly Property<string> Remark2Property = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.Remark2, p => p.PackingRequireBill.Remark2);
        public string Remark2
        {
            get { return GetProperty(Remark2Property); }
        }

        ///<summary>
        ///获取 备注3
        ///</summary>
        [Label("备注3")]
        public static readonly Property<string> Remark3Property = P<PackingRequireBoxDetail>.RegisterView<string>(e => e.Remark3, p => p.PackingRequireBill.Remark3);
        public string Remark3
        {
            get { return GetProperty(Remark3Property); }
        }

        ///<summary>
        ///获取 运行装样机
        ///</summary>
        [Label("运行装样机")]
        public static readonly Property<IsSample?> IsMachineProperty = P<PackingRequireBoxDetail>.RegisterView<IsSample?>(e => e.IsMachine, p => p.PackingRequireDetail.IsMachine);
        /// <summary>
        /// Nullable IsSample taken from the requirement line referenced by PackingRequireDetailId,
        /// not from the bill.
        /// </summary>
        public IsSample? IsMachine
        {
            get { return GetProperty(IsMachineProperty); }
        }
        #endregion
    }
    /// <summary>
    /// Entity configuration that ties PackingRequireBoxDetail to its table and decides which
    /// properties get columns.
    /// </summary>
    internal class PackingRequireBoxDetailConfig : EntityConfig<PackingRequireBoxDetail>
	{
		protected override void ConfigMeta()
		{
            // MapAllProperties gives every registered property a column in PKG_REQ_BILL_BOX_DTL.
            // The next line then takes one back out.
            Meta.MapTable("PKG_REQ_BILL_BOX_DTL").MapAllProperties();
            // BoxQty gets no column, so the available box quantity is never read from or written
            // to this table. Removing this line would require the table to have a matching column.
            Meta.Property(PackingRequireBoxDetail.BoxQtyProperty).DontMapColumn();
            // Turns on the framework's phantom support for this entity.
            Meta.EnablePhantoms();
		}
	}
}
