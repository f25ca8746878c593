/*
 * Query object for purchase-advice comparison details that holds the filter values: sale order
 * code, item code, item name, an optional comparison type and the parent comparison id. Fetch does
 * no filtering itself. It resolves MrpVersionCompareService and passes this whole criteria object
 * to GetPurchaseAdviceCompares, and the list that call returns is the result.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
	/// <summary>
	/// 采购建议对比明细查询
	/// </summary>
	[QueryEntity]
    [Serializable]
	[Label("生产建议对比明细查询")]
	public class PurchaseAdviceCompareCriteria : Criteria
	{
		#region 属性
		/// <summary>
		/// 属性
		///销售订单编号
		/// </summary>
		[Label("销售订单编号")]
		public static readonly Property<string> SaleOrderCodeProperty = P<PurchaseAdviceCompareCriteria>.Register(e => e.SaleOrderCode);
		public string SaleOrderCode
		{
			get 
			{
				return GetProperty(SaleOrderCodeProperty);
			}
			set 
			{
				SetProperty(SaleOrderCodeProperty, value);
			}
		}
		/// <summary>
		/// 属性
		///物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PurchaseAdviceCompareCriteria>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get 
			{
				return GetProperty(ItemCodeProperty);
			}
			set 
			{
				SetProperty(ItemCodeProperty, value);
			}
		}
		/// <summary>
		/// 属性
		///物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<PurchaseAdviceCompareCriteria>.Register(e => e.ItemName);
		public string ItemName
		{
			get 
			{
				return GetProperty(ItemNameProperty);
			}
			set 
			{
				SetProperty(ItemNameProperty, value);
			}
		}
		/// <summary>
		/// 属性
		///对比类型
		/// </summary>
		[Label("对比类型")]
		public static readonly Property<CompareType?> CompareTypeProperty = P<PurchaseAdviceCompareCriteria>.Register(e => e.CompareType);
		/// <summary>
		/// This is nullable, unlike the entity's CompareType, so a query can carry no comparison
		/// type at all.
		/// </summary>
		public CompareType? CompareType
		{
			get 
			{
				return GetProperty(CompareTypeProperty);
			}
			set 
			{
				SetProperty(CompareTypeProperty, value);
			}
		}
		/// <summary>
		/// 属性
		///版本对比ID（不显示）
		/// </summary>
		[Label("版本对比ID（不显示）")]
		public static readonly Property<double> MrpVersionCompareIdProperty = P<PurchaseAdviceCompareCriteria>.Register(e => e.MrpVersionCompareId);
		/// <summary>
		/// A plain double that corresponds to the entity's MrpVersionCompareId and names one parent
		/// comparison.
		/// </summary>
		public double MrpVersionCompareId
		{
			get 
			{
				return GetProperty(MrpVersionCompareIdProperty);
			}
			set 
			{
				SetProperty(MrpVersionCompareIdProperty, value);
			}
		}
       
		#endregion

        /// <summary>
        /// The service is resolved from AppRuntime.Service on every call, and the EntityList it
        /// returns is passed back unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            var service = AppRuntime.Service.Resolve<MrpVersionCompareService>();
            return service.GetPurchaseAdviceCompares(this);
        }
    }
}
