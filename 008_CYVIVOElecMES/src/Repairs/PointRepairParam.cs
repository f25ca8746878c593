/*
 * Defines the point repair parameter: a point string, a maximum repair count with a minimum of 1,
 * and a lookup reference to a ProductRepairParam held by id. The config maps it to table
 * ELEC_POINT_PARAM, gives the point column unlimited length and enables phantoms. The duplicate
 * rule rejects two records that share the same point and the same product repair parameter.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Elec.MES.Repairs
{
	/// <summary>
	/// 点位维修参数 实体类
	/// </summary>
	[Label(Message = "点位维修参数")]
	[ChildEntity]
	[Serializable]
	public class PointRepairParam : DataEntity
	{
		/// <summary>
		/// 点位 的属性
		/// </summary>
		[Label(Message = "点位")]
		public static readonly Property<string> PointProperty = P<PointRepairParam>.Register(e => e.Point);

		/// <summary>
		/// 获取或设置 点位
		/// </summary>
		public string Point
		{
			get { return GetProperty(PointProperty); }
			set { SetProperty(PointProperty, value); }
		}
		/// <summary>
		/// 最大维修次数 的属性
		/// </summary>
		[Label(Message = "最大维修次数")]
		[MinValue(1)]
		public static readonly Property<int> MaxRepairQtyProperty = P<PointRepairParam>.Register(e => e.MaxRepairQty);

		/// <summary>
		/// 获取或设置 最大维修次数
		/// </summary>
		public int MaxRepairQty
		{
			get { return GetProperty(MaxRepairQtyProperty); }
			set { SetProperty(MaxRepairQtyProperty, value); }
		}


		/// <summary>
		/// 关联维修参数定义 的标识属性
		/// </summary>
		public static readonly IRefIdProperty RepairParamIdProperty = P<PointRepairParam>.RegisterRefId(e => e.RepairParamId, ReferenceType.Lookup);

		/// <summary>
		/// 获取或设置 关联维修参数定义 的标识
		/// </summary>
		public double RepairParamId
		{
			// The reference id is cast to double. RepairParamProperty is registered on this same
			// id, so setting either property changes what the other returns.
			get { return (double)GetRefId(RepairParamIdProperty); }
			set { SetRefId(RepairParamIdProperty, value); }
		}

		/// <summary>
		/// 关联维修参数定义 的属性
		/// </summary>
		public static readonly RefEntityProperty<ProductRepairParam> RepairParamProperty = P<PointRepairParam>.RegisterRef(e => e.RepairParam, RepairParamIdProperty);

		/// <summary>
		/// 获取或设置 关联维修参数定义
		/// </summary>
		public ProductRepairParam RepairParam
		{
			get { return GetRefEntity<ProductRepairParam>(RepairParamProperty); }
			set { SetRefEntity(RepairParamProperty, value); }
		}
	}

	/// <summary>
	/// 点位维修参数 实体元数据配置类
	/// </summary>
    internal class PointRepairParamConfig : EntityConfig<PointRepairParam>
	{

		/// <summary>
		/// 配置实体元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			Meta.MapTable("ELEC_POINT_PARAM").MapAllProperties();
			// HasLength("MAX") lets the point column hold text of any length rather than a fixed
			// size.
			Meta.Property(PointRepairParam.PointProperty).ColumnMeta.HasLength("MAX");
			Meta.EnablePhantoms();
		}
	}

	/// <summary>
	/// 唯一性规格
	/// </summary>
	[DisplayName("点位维修参数非重验证")]
	[Description("点位维修参数:【产品维修参数】+【点位】不能重复")]
	public class PointRepairParamNotDuplicateRule : NotDuplicateRule<PointRepairParam>
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public PointRepairParamNotDuplicateRule()
		{
			// Uniqueness is checked on the pair of point and RepairParamId, so one point may
			// repeat under different product repair parameters.
			this.Properties.Add(PointRepairParam.PointProperty);
			this.Properties.Add(PointRepairParam.RepairParamIdProperty);
			// The message is passed through L10N each time it is built, so it is shown localized.
			this.MessageBuilder = e => { return "点位维修参数:【产品维修参数】+【点位】不能重复".L10N(); };
		}
	}
}
