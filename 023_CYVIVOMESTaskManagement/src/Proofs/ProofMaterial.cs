/*
 * Defines the material record used by proof tasks and the configuration that stores it. Each
 * record holds its own code, material type and dimensions, plus a reference to an item. Through
 * that reference it also exposes the item's code, name and specification as read-only view
 * properties. Every value lives in a static property descriptor registered on the entity, and the
 * instance accessors only read or write through those descriptors. The configuration maps the
 * properties to one table and rejects a second record for the same item on create or update.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Proofs
{
	/// <summary>
	/// 打样材料配置。
	/// </summary>
	[Label("打样材料维护")]
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[DisplayMember(nameof(Code))]
	public class ProofMaterial : DataEntity
	{
		#region 材料编码

		/// <summary>
		/// 材料编码。
		/// </summary>
		[Label("材料编码")]
		public static readonly Property<string> CodeProperty = P<ProofMaterial>.Register(e => e.Code);

		/// <summary>
		/// 获取或设置 材料编码。
		/// </summary>
		public string Code
		{
			get { return GetProperty(CodeProperty); }
			set { SetProperty(CodeProperty, value); }
		}

		#endregion 材料编码

		#region 物料

		/// <summary>
		/// 物料标识。
		/// </summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<ProofMaterial>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

		/// <summary>
		/// 物料。
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<ProofMaterial>.RegisterRef(e => e.Item, ItemIdProperty);

		/// <summary>
		/// 获取或设置 物料标识。
		/// </summary>
		public double ItemId
		{
			// ItemId is exposed as a double, so the value read through ItemIdProperty is cast to
			// double here.
			get { return (double)GetRefId(ItemIdProperty); }
			set { SetRefId(ItemIdProperty, value); }
		}

		/// <summary>
		/// 获取或设置 物料。
		/// </summary>
		public Item Item
		{
			// ItemProperty was registered against ItemIdProperty, so this navigation and ItemId
			// above describe one stored reference.
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		#endregion 物料

		#region 材料类型

		/// <summary>
		/// 材料类型
		/// </summary>
		[Label("材料类型")]
		public static readonly Property<ProofMaterialType> MaterialTypeProperty = P<ProofMaterial>.Register(e => e.MaterialType);

		/// <summary>
		/// 材料类型
		/// </summary>
		public ProofMaterialType MaterialType
		{
			get { return GetProperty(MaterialTypeProperty); }
			set { SetProperty(MaterialTypeProperty, value); }
		}

		#endregion 材料类型

		#region 长度（mm）

		/// <summary>
		/// 长度（mm）。
		/// </summary>
		[Label("长度")]
		public static readonly Property<decimal> LengthProperty = P<ProofMaterial>.Register(e => e.Length);

		/// <summary>
		/// 获取或设置 长度。
		/// </summary>
		public decimal Length
		{
			get { return GetProperty(LengthProperty); }
			set { SetProperty(LengthProperty, value); }
		}

		#endregion 长度

		#region 密度（100HG/MM2）

		/// <summary>
		/// 密度（100HG/MM2）。
		/// </summary>
		[Label("密度")]
		public static readonly Property<decimal> DensityProperty = P<ProofMaterial>.Register(e => e.Density);

		/// <summary>
		/// 获取或设置 密度。
		/// </summary>
		public decimal Density
		{
			get { return GetProperty(DensityProperty); }
			set { SetProperty(DensityProperty, value); }
		}

		#endregion 密度

		#region 内径（mm）

		/// <summary>
		/// 内径（mm）。
		/// </summary>
		[Label("内径")]
		public static readonly Property<decimal?> InsideDiameterProperty = P<ProofMaterial>.Register(e => e.InsideDiameter);

		/// <summary>
		/// 获取或设置 内径。
		/// </summary>
		public decimal? InsideDiameter
		{
			// This is the only nullable dimension: null records that no inside diameter is set,
			// which stays distinct from a stored 0.
			get { return GetProperty(InsideDiameterProperty); }
			set { SetProperty(InsideDiameterProperty, value); }
		}

		#endregion 内径

		#region 外径（mm）

		/// <summary>
		/// 外径（mm）。
		/// </summary>
		[Label("外径")]
		public static readonly Property<decimal> OutsideDiameterProperty = P<ProofMaterial>.Register(e => e.OutsideDiameter);

		/// <summary>
		/// 获取或设置 外径。
		/// </summary>
		public decimal OutsideDiameter
		{
			get { return GetProperty(OutsideDiameterProperty); }
			set { SetProperty(OutsideDiameterProperty, value); }
		}

		#endregion 外径

		#region 直径

		/// <summary>
		/// 直径。
		/// </summary>
		[Label("直径")]
		public static readonly Property<decimal> DiameterProperty = P<ProofMaterial>.Register(e => e.Diameter);

		/// <summary>
		/// 获取或设置 直径。
		/// </summary>
		public decimal Diameter
		{
			get { return GetProperty(DiameterProperty); }
			set { SetProperty(DiameterProperty, value); }
		}

		#endregion 直径

		#region 物料编码

		/// <summary>
		/// 物料编码。
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ProofMaterial>.RegisterView(e => e.ItemCode, p => p.Item.Code);

		/// <summary>
		/// 获取 物料编码。
		/// </summary>
		public string ItemCode
		{
			// Read-only: the value is registered as a view of Item.Code, so it follows the
			// referenced item rather than being set here. ItemName and ItemSpecificationModel
			// below work the same way with Item.Name and Item.SpecificationModel.
			get { return GetProperty(ItemCodeProperty); }
		}

		#endregion 物料编码

		#region 物料名称

		/// <summary>
		/// 物料名称。
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<ProofMaterial>.RegisterView(e => e.ItemName, p => p.Item.Name);

		/// <summary>
		/// 获取 物料名称。
		/// </summary>
		public string ItemName
		{
			get { return GetProperty(ItemNameProperty); }
		}

		#endregion 物料名称

		#region 规格型号

		/// <summary>
		/// 规格型号。
		/// </summary>
		[Label("规格型号")]
		public static readonly Property<string> ItemSpecificationModelProperty = P<ProofMaterial>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);

		/// <summary>
		/// 获取 规格型号。
		/// </summary>
		public string ItemSpecificationModel
		{
			get { return GetProperty(ItemSpecificationModelProperty); }
		}

		#endregion 规格型号
	}

	internal class ProofMaterialConfig : EntityConfig<ProofMaterial>
	{
		protected override void ConfigMeta()
		{
			// Properties are mapped onto MES_PROOF_TASK_MAT as a whole rather than column by
			// column.
			Meta.MapTable("MES_PROOF_TASK_MAT").MapAllProperties();
			Meta.EnablePhantoms();
		}

		protected override void AddValidations(IValidationDeclarer rules)
		{
			// Keeps whatever rules the base configuration declares before adding the one below.
			base.AddValidations(rules);

			// Duplication is judged on ItemIdProperty alone. Two materials pointing at the same
			// item conflict even if their Code, MaterialType or dimensions differ. The scope runs
			// the check only when records are created or updated.
			rules.AddRule(new NotDuplicateRule
			{
				Properties = { ProofMaterial.ItemIdProperty},
				MessageBuilder = o =>
				{
					// The text goes through L10N for localisation, and the same message is
					// returned whatever the offending entity.
					return "已维护相同的材料信息".L10N();
				}
			},new RuleMeta{Scope = EntityStatusScopes.Create | EntityStatusScopes.Update});   //规则创建、更新触发
		}
	}
}
