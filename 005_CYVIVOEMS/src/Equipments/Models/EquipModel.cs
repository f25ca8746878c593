/*
 * Extends the core equipment model entity with four lazily loaded child lists (maintenance
 * projects, check projects, unit compositions and verify projects) and five read-only view
 * properties taken from the linked equipment type. The view properties are registered as paths
 * through EquipType, so they have getters only and change only when that linked type does. The
 * validation rules in this namespace work on these members: NotDuplicateUnit checks the unit rows,
 * EquipModelVerifyProjectRule counts the verify projects, and EquipModelReferencedRule guards
 * deletion.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Equipments.Models
{
	[Serializable]
	[RootEntity]
	[DisplayMember("Code")]
	[ConditionQueryType(typeof(EquipModelCriteria))]
	[Label("设备型号维护")]
	public class EquipModel : CYVIVO.Core.Equipments.EquipModel
	{
		public const string EquipTypeCatalogType = "EQUIP_TYPE";

		public static readonly ListProperty<EntityList<EquipModelMaintainProject>> MaintainProjectListProperty = P<EquipModel>.RegisterList(e => e.MaintainProjectList);
		public static readonly ListProperty<EntityList<EquipModelCheckProject>> CheckProjectListProperty = P<EquipModel>.RegisterList(e => e.CheckProjectList);
		/// <summary>
		/// Each unit composition is an EquipModelUnit row, which in turn owns its own BomList of
		/// item rows.
		/// </summary>
		public static readonly ListProperty<EntityList<EquipModelUnit>> UnitListProperty = P<EquipModel>.RegisterList(e => e.UnitList);
        /// <summary>
        /// This is the list EquipModelVerifyProjectRule counts, together with its DeletedList, when
        /// the type's check category is Self.
        /// </summary>
        [Label("校验项目")]
        public static readonly ListProperty<EntityList<EquipModelVerifyProject>> VerifyProjectListProperty = P<EquipModel>.RegisterList(e => e.VerifyProjectList);
                
		/// <summary>
		/// 设备类型编码
		/// </summary>
		[Label("设备类型编码")]
		public static readonly Property<string> EquipTypeCodeProperty = P<EquipModel>.RegisterView(e => e.EquipTypeCode, p => p.EquipType.TypeCode);
		/// <summary>
		/// 设备类型名称
		/// </summary>
		[Label("设备类型名称")]
		public static readonly Property<string> EquipTypeNameProperty = P<EquipModel>.RegisterView(e => e.EquipTypeName, p => p.EquipType.TypeName);
		/// <summary>
		/// 设备类别
		/// </summary>
		[Label("设备类别")]
		public static readonly Property<string> EquipTypeCategoryProperty = P<EquipModel>.RegisterView(e => e.EquipTypeCategory, p => p.EquipType.TypeCategory);
		/// <summary>
		/// 是否需校验
		/// </summary>
		[Label("是否需校验")]
		public static readonly Property<Boolean> EquipTypeIsCheckProperty = P<EquipModel>.RegisterView(e => e.EquipTypeIsCheck, p => p.EquipType.IsCheck);
		/// <summary>
		/// 校验类别
		/// </summary>
		[Label("校验类别")]
		public static readonly Property<CheckCategory?> EquipTypeCheckCategoryProperty = P<EquipModel>.RegisterView(e => e.EquipTypeCheckCategory, p => p.EquipType.CheckCategory);

		public EntityList<EquipModelMaintainProject> MaintainProjectList
		{
			// Loaded through GetLazyList on first access, not together with the model itself.
			get { return GetLazyList(MaintainProjectListProperty); }
		}

		public EntityList<EquipModelCheckProject> CheckProjectList
		{
			get { return GetLazyList(CheckProjectListProperty); }
		}

		public EntityList<EquipModelUnit> UnitList
		{
			get { return GetLazyList(UnitListProperty); }
		}

        public EntityList<EquipModelVerifyProject> VerifyProjectList
		{
			get { return GetLazyList(VerifyProjectListProperty); }
		}


		/// <summary>
		/// 设备类型编码
		/// </summary>
		public string EquipTypeCode
		{
			get { return GetProperty(EquipTypeCodeProperty); }
		}
		/// <summary>
		/// 设备类型名称
		/// </summary>
		public string EquipTypeName
		{
			get { return GetProperty(EquipTypeNameProperty); }
		}
		/// <summary>
		/// 设备类别
		/// </summary>
		public string EquipTypeCategory
		{
			get { return GetProperty(EquipTypeCategoryProperty); }
		}
		/// <summary>
		/// 是否需校验
		/// </summary>
		public Boolean EquipTypeIsCheck
		{
			get { return GetProperty(EquipTypeIsCheckProperty); }
		}
		/// <summary>
		/// 校验类别
		/// </summary>
		public CheckCategory? EquipTypeCheckCategory
		{
			get { return GetProperty(EquipTypeCheckCategoryProperty); }
		}
	}
}
