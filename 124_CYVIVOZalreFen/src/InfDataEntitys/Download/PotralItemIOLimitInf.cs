/*
 * Defines a child row of the portal item interface data that holds in/out limits for an item,
 * warehouse, order type and replenish basis, and maps it to PORTAL_INF_ITEM_IO_LIMIT. Each value
 * is a registered managed property with a thin wrapper. The parent link is a reference id plus a
 * reference property that yields the PotralItemInf for that id. Parent rows expose these rows
 * through IOLimitDetailList.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.WMS;

namespace CYVIVO.ZalreFen.InfDataEntitys.Download
{
	/// <summary>
	/// 门户物料出入库上限中间表（门户物料中间表的明细）
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("门户物料出入库上限中间表")]
	public class PotralItemIOLimitInf : CYVIVO.ERPInterface.Common.InfDataEntitys.Download.DownloadBaseEntity
	{
		/// <summary>
		/// 门户物料中间表
		/// </summary>
		[Label("门户物料中间表")]
		public static readonly IRefIdProperty PotralItemInfIdProperty = P<PotralItemIOLimitInf>.RegisterRefId(e => e.PotralItemInfId, ReferenceType.Parent);
		/// <summary>
		/// Registered with ReferenceType.Parent, which ties this child row to its PotralItemInf.
		/// The id is read through GetRefId, not the nullable form used for the optional stock data
		/// reference on the parent.
		/// </summary>
		public string PotralItemInfId
		{
			get { return (string)GetRefId(PotralItemInfIdProperty); }
			set { SetRefId(PotralItemInfIdProperty, value); }
		}
		/// <summary>
		/// Paired with PotralItemInfIdProperty at registration, so the entity and the id describe
		/// the same link.
		/// </summary>
		public static readonly RefEntityProperty<PotralItemInf> PotralItemInfProperty = P<PotralItemIOLimitInf>.RegisterRef(e => e.PotralItemInf, PotralItemInfIdProperty);
		public PotralItemInf PotralItemInf
		{
			get { return GetRefEntity(PotralItemInfProperty); }
			set { SetRefEntity(PotralItemInfProperty, value); }
		}

		/// <summary>
		/// 物料Id
		/// </summary>
		[Label("物料Id")]
		public static readonly Property<double> ItemIdProperty = P<PotralItemIOLimitInf>.Register(e => e.ItemId);
		/// <summary>
		/// The item and warehouse ids are plain double, not nullable like the limit values, and
		/// their codes are kept beside them as strings.
		/// </summary>
		public double ItemId
		{
			get { return GetProperty(ItemIdProperty); }
			set { SetProperty(ItemIdProperty, value); }
		}

		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<PotralItemIOLimitInf>.Register(e => e.ItemCode);
		public string ItemCode
		{
			get { return GetProperty(ItemCodeProperty); }
			set { SetProperty(ItemCodeProperty, value); }
		}

		/// <summary>
		/// 仓库Id
		/// </summary>
		[Label("仓库Id")]
		public static readonly Property<double> WarehouseIdProperty = P<PotralItemIOLimitInf>.Register(e => e.WarehouseId);
		public double WarehouseId
		{
			get { return GetProperty(WarehouseIdProperty); }
			set { SetProperty(WarehouseIdProperty, value); }
		}

		/// <summary>
		/// 仓库编码
		/// </summary>
		[Label("仓库编码")]
		public static readonly Property<string> WarehouseCodeProperty = P<PotralItemIOLimitInf>.Register(e => e.WarehouseCode);
		public string WarehouseCode
		{
			get { return GetProperty(WarehouseCodeProperty); }
			set { SetProperty(WarehouseCodeProperty, value); }
		}

		/// <summary>
		/// 入库上限倍数
		/// </summary>
		[Label("入库上限倍数")]
		public static readonly Property<decimal?> InUpLimitMultipleProperty = P<PotralItemIOLimitInf>.Register(e => e.InUpLimitMultiple);
		/// <summary>
		/// All four limits are decimal?, so a limit that was not supplied can stay null rather than
		/// being 0.
		/// </summary>
		public decimal? InUpLimitMultiple
		{
			get { return GetProperty(InUpLimitMultipleProperty); }
			set { SetProperty(InUpLimitMultipleProperty, value); }
		}

		/// <summary>
		/// 最大入库上限
		/// </summary>
		[Label("最大入库上限")]
		public static readonly Property<decimal?> MaxInUpLimitProperty = P<PotralItemIOLimitInf>.Register(e => e.MaxInUpLimit);
		public decimal? MaxInUpLimit
		{
			get { return GetProperty(MaxInUpLimitProperty); }
			set { SetProperty(MaxInUpLimitProperty, value); }
		}

		/// <summary>
		/// 出库上限倍数
		/// </summary>
		[Label("出库上限倍数")]
		public static readonly Property<decimal?> OutUpLimitMultipleProperty = P<PotralItemIOLimitInf>.Register(e => e.OutUpLimitMultiple);
		public decimal? OutUpLimitMultiple
		{
			get { return GetProperty(OutUpLimitMultipleProperty); }
			set { SetProperty(OutUpLimitMultipleProperty, value); }
		}

		/// <summary>
		/// 最大出库上限
		/// </summary>
		[Label("最大出库上限")]
		public static readonly Property<decimal?> MaxOutUpLimitProperty = P<PotralItemIOLimitInf>.Register(e => e.MaxOutUpLimit);
		public decimal? MaxOutUpLimit
		{
			get { return GetProperty(MaxOutUpLimitProperty); }
			set { SetProperty(MaxOutUpLimitProperty, value); }
		}

		/// <summary>
		/// 单据类型
		/// </summary>
		[Label("单据类型")]
		public static readonly Property<CYVIVO.Core.Enums.OrderType> OrderTypeProperty = P<PotralItemIOLimitInf>.Register(e => e.OrderType);
		/// <summary>
		/// OrderType and ReplenishBasis are non-nullable enums taken from the core and WMS
		/// assemblies.
		/// </summary>
		public CYVIVO.Core.Enums.OrderType OrderType
		{
			get { return GetProperty(OrderTypeProperty); }
			set { SetProperty(OrderTypeProperty, value); }
		}

		/// <summary>
		/// 补货依据
		/// </summary>
		[Label("补货依据")]
		public static readonly Property<CYVIVO.WMS.Common.ReplenishBasis> ReplenishBasisProperty = P<PotralItemIOLimitInf>.Register(e => e.ReplenishBasis);
		public CYVIVO.WMS.Common.ReplenishBasis ReplenishBasis
		{
			get { return GetProperty(ReplenishBasisProperty); }
			set { SetProperty(ReplenishBasisProperty, value); }
		}
	}

	/// <summary>
	/// Internal configuration that sets this entity's table mapping.
	/// </summary>
	internal class PotralItemIOLimitInfConfig : EntityConfig<PotralItemIOLimitInf>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties maps every property registered above to the table, so a property
			// added to the class is mapped as well.
			Meta.MapTable("PORTAL_INF_ITEM_IO_LIMIT").MapAllProperties();
			// Phantoms are enabled here, just as in the parent entity's configuration.
			Meta.EnablePhantoms();
		}
	}
}
