using System;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;

namespace CYVIVO.IQC.IqcSupplierShipBills
{
    /// <summary>
    /// 供应商出货检验值
    /// </summary>
	[Serializable]
	[Label("供应商出货检验值")]
	[DisplayMember("Index")]
	[ChildEntity]
    public class SupplierShipValue : TestValueBase
    {
        #region 定义字段

        /// <summary>
        /// [检验明细 SupplierShipBillDetailId] 默认属性
        /// </summary>
        [Label("检验明细")]
        public static readonly IRefIdProperty SupplierShipBillDetailIdProperty = P<SupplierShipValue>.RegisterRefId<double>(e => e.SupplierShipBillDetailId, ReferenceType.Parent);

        /// <summary>
        /// [检验明细 SupplierShipBillDetail] 默认属性
        /// </summary>
        [Label("检验明细")]
        public static readonly RefEntityProperty<SupplierShipBillDetail> SupplierShipBillDetailProperty = P<SupplierShipValue>.RegisterRef(e => e.SupplierShipBillDetail, SupplierShipBillDetailIdProperty);

         

		/// <summary>
        /// [父明细ID DetailId] 只读属性
        /// </summary>
		[Label("父明细ID")]
		public static readonly Property<double> DetailIdProperty = P<SupplierShipValue>.RegisterReadOnly<double>(e => e.DetailId, e => e.GetDetailId(), SupplierShipBillDetailIdProperty);
		/// <summary>
        /// [检验项目 InspectItemName] 视图属性
        /// </summary>
		[Label("检验项目")]
	public static readonly Property<string> InspectItemNameProperty = P<SupplierShipValue>.RegisterView<string>(e=> e.InspectItemName, p=>p.SupplierShipBillDetail.InspectItemName);

		/// <summary>
        /// [技术要求 TechnicalRequirements] 视图属性
        /// </summary>
		[Label("技术要求")]
	public static readonly Property<string> TechnicalRequirementsProperty = P<SupplierShipValue>.RegisterView<string>(e=> e.TechnicalRequirements, p=>p.SupplierShipBillDetail.TechnicalRequirements);

		/// <summary>
        /// [样本数 SamplingQty] 视图属性
        /// </summary>
		[Label("样本数")]
	public static readonly Property<string> SamplingQtyProperty = P<SupplierShipValue>.RegisterView<string>(e=> e.SamplingQty, p=>p.SupplierShipBillDetail.SamplingQty);

		/// <summary>
        /// [缺陷代码描述 DefectDescriptions] 视图属性
        /// </summary>
		[Label("缺陷代码描述")]
	public static readonly Property<string> DefectDescriptionsProperty = P<SupplierShipValue>.RegisterView<string>(e=> e.DefectDescriptions, p=>p.Defect.Description);

		/// <summary>
        /// [备注 Remark] 视图属性
        /// </summary>
		[Label("备注")]
	public static readonly Property<string> RemarkProperty = P<SupplierShipValue>.RegisterView<string>(e=> e.Remark, p=>p.SupplierShipBillDetail.Remark);

		/// <summary>
        /// [单位 UnitName] 视图属性
        /// </summary>
		[Label("单位")]
	public static readonly Property<string> UnitNameProperty = P<SupplierShipValue>.RegisterView<string>(e=> e.UnitName, p=>p.SupplierShipBillDetail.Unit.Name);

		#endregion

 
		#region 属性

        /// <summary>
        /// 获取或设置 [检验明细] 的值
        /// </summary>
        public Double SupplierShipBillDetailId
        {
            // The reference is registered as Parent, so a value belongs to exactly one detail and
            // is owned by it.
            get { return (Double)GetRefId(SupplierShipBillDetailIdProperty); }
            set { SetRefId(SupplierShipBillDetailIdProperty, value); }
        } // end property SupplierShipBillDetailId

        /// <summary>
        /// 获取或设置 [检验明细] 实体
        /// </summary> 
        public SupplierShipBillDetail SupplierShipBillDetail
        {
            get { return GetRefEntity(SupplierShipBillDetailProperty); }
            set { SetRefEntity(SupplierShipBillDetailProperty,value); }
        } // end property SupplierShipBillDetail

         

        /// <summary>
        /// 获取 [父明细ID] 的值
        /// </summary>
        public override Double DetailId
        {
            // DetailId is a read-only property computed from SupplierShipBillDetailId, so it
            // cannot be set directly. Because its registration names
            // SupplierShipBillDetailIdProperty, it follows changes to the parent reference.
            get { return GetProperty(DetailIdProperty); }
        }
        private Double GetDetailId()
        {
            // The parent detail id is exposed through the base class's DetailId so that shared
            // inspection-value code can find the owning detail without knowing this concrete type.
            return (SupplierShipBillDetailId);
        }

		/// <summary>
        /// 获取 [检验项目] 的值
        /// </summary>
        public string InspectItemName
        {
            // This and the other view properties below read through SupplierShipBillDetail at
            // access time. They hold no stored copy, so they change whenever the parent detail
            // changes.
            get { return GetProperty(InspectItemNameProperty); }
        }

		/// <summary>
        /// 获取 [技术要求] 的值
        /// </summary>
        public string TechnicalRequirements
        {
            get { return GetProperty(TechnicalRequirementsProperty); }
        }

		/// <summary>
        /// 获取 [样本数] 的值
        /// </summary>
        public string SamplingQty
        {
            get { return GetProperty(SamplingQtyProperty); }
        }

		/// <summary>
        /// 获取 [缺陷代码描述] 的值
        /// </summary>
        public string DefectDescriptions
        {
            // This reads through the Defect reference inherited from the base class. When no
            // defect is set, there is nothing to read from.
            get { return GetProperty(DefectDescriptionsProperty); }
        }

		/// <summary>
        /// 获取 [备注] 的值
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
        }

		/// <summary>
        /// 获取 [单位] 的值
        /// </summary>
        public string UnitName
        {
            // The path has two steps, detail then Unit, so it depends on both references being
            // set.
            get { return GetProperty(UnitNameProperty); }
        }
        #endregion

		#region 扩展
		/// <summary>
        /// 默认构造函数
        /// </summary>
        public SupplierShipValue(  )
		{

		}
 
		#endregion

    }//end class
} // end namespace

namespace CYVIVO.IQC.IqcSupplierShipBills
{
	using System;
	using System.ComponentModel;
	using CYVIVO.Domain;
	using CYVIVO.ManagedProperty;
	using CYVIVO.MetaModel;

    /// <summary>
    /// [供应商出货检验值] 的实体元对象配置
    /// </summary>
	internal class SupplierShipValueConfig : EntityConfig<SupplierShipValue>
	{
		#region 方法重写
        /// <summary>
		/// 重写此方法以对元对象配置。
		/// </summary>
		protected override void ConfigMeta()
		{
			// The table name is fixed. Properties added to this class are mapped to columns by
			// MapAllProperties with no extra configuration here.
			Meta.MapTable("IQC_SUP_SHIP_VALUE").MapAllProperties()
			 
			;
            // Phantoms, meaning soft deletion, are disabled for inspection values, unlike the pick
            // bill, which enables them. A delete therefore removes the row.
            Meta.DisablePhantoms();
        }//end method ConfigMeta
        #endregion

        #region 扩展

        #endregion
    } // end class
} // end namespace
