/*
 * Defines one equipment-parameter row of a standard craft card as a child entity. Each row links a
 * piece of equipment, an optional spin plate and a unit to one process parameter's code, name,
 * standard value, and upper and lower limits with their comparison signs. Every field is a
 * statically registered managed property, and each instance accessor reads or writes through the
 * entity's Get/Set helpers for that registration. The parental CraftCardId reference attaches the
 * row to its StandardCraftCard. The phantom region at the end exposes the code and name of the
 * referenced equipment and unit through view paths.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.MES.StandardCraftCards.Enum;
using CYVIVO.Domain;
using CYVIVO.Defects.InspectionItems;

namespace CYVIVO.MES.StandardCraftCards
{
	/// <summary>
	/// 标准工艺卡-设备参数
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("标准工艺卡-设备参数")]
	public class CraftCardEquPara : DataEntity
	{
		/// <summary>
		/// 设备
		/// </summary>
		[Label("设备")]
		public static readonly IRefIdProperty EquipAccountIdProperty = P<CraftCardEquPara>.RegisterRefId<double>(e => e.EquipAccountId, Domain.ReferenceType.Default);
		/// <summary>
		/// The entity-side half of the equipment reference is bound to EquipAccountIdProperty, so
		/// the stored id and the loaded EquipAccount describe the same link, and setting either one
		/// goes through the same registration.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Equipments.EquipAccounts.EquipAccount> EquipAccountProperty = P<CraftCardEquPara>.RegisterRef<CYVIVO.Equipments.EquipAccounts.EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
		/// <summary>
		/// The id is read through GetRefId and typed as a plain double, so unlike SpinPlateId this
		/// accessor cannot report a missing equipment as null.
		/// </summary>
		public double EquipAccountId { get => GetRefId(EquipAccountIdProperty); set => SetRefId(EquipAccountIdProperty, value); }
		public CYVIVO.Equipments.EquipAccounts.EquipAccount EquipAccount { get => GetRefEntity(EquipAccountProperty); set => SetRefEntity(EquipAccountProperty, value); }

		/// <summary>
		/// This field is Required, as is ParaName. The parameter code is also the value quoted in
		/// the negative-tolerance error raised by CraftCardEquipParaConfig.
		/// </summary>
		[Label("工艺参数编码"), Required]
		public static readonly Property<string> PararCodeProperty = P<CraftCardEquPara>.Register<string>(e => e.PararCode);
		public string PararCode { get => GetProperty(PararCodeProperty); set => SetProperty(PararCodeProperty, value); }

		[Label("工艺参数名称"), Required]
		public static readonly Property<string> ParaNameProperty = P<CraftCardEquPara>.Register<string>(e => e.ParaName);
		public string ParaName { get => GetProperty(ParaNameProperty); set => SetProperty(ParaNameProperty, value); }

		[Label("颜色(根数)")]
		public static readonly Property<string> ColorProperty = P<CraftCardEquPara>.Register<string>(e => e.Color);
		public string Color { get => GetProperty(ColorProperty); set => SetProperty(ColorProperty, value); }
		/// <summary>
		/// 喷丝板
		/// </summary>
		[Label("喷丝板")]
		public static readonly IRefIdProperty SpinPlateIdProperty = P<CraftCardEquPara>.RegisterRefId<double>(e => e.SpinPlateId, Domain.ReferenceType.Default);
		public static readonly RefEntityProperty<CYVIVO.Fixtures.Models.FixtureEncode> SpinPlateProperty = P<CraftCardEquPara>.RegisterRef<CYVIVO.Fixtures.Models.FixtureEncode>(e => e.SpinPlate, SpinPlateIdProperty);
		/// <summary>
		/// This is the only id in this entity read and written through
		/// GetRefNullableId/SetRefNullableId, so a row may carry no spin plate and SpinPlateId then
		/// reads as null.
		/// </summary>
		public double? SpinPlateId { get => GetRefNullableId(SpinPlateIdProperty); set => SetRefNullableId(SpinPlateIdProperty, value); }
		public CYVIVO.Fixtures.Models.FixtureEncode SpinPlate { get => GetRefEntity(SpinPlateProperty); set => SetRefEntity(SpinPlateProperty, value); }

		/// <summary>
		/// 单位
		/// </summary>
		[Label("单位")]
		public static readonly IRefIdProperty UnitIdProperty = P<CraftCardEquPara>.RegisterRefId<double>(e => e.UnitId, Domain.ReferenceType.Default);
		public static readonly RefEntityProperty<Unit> UnitProperty = P<CraftCardEquPara>.RegisterRef<Unit>(e => e.Unit, UnitIdProperty);
		/// <summary>
		/// Like EquipAccountId, the unit id is typed as a non-nullable double through GetRefId.
		/// UnitCode and UnitName below are derived from this reference.
		/// </summary>
		public double UnitId { get => GetRefId(UnitIdProperty); set => SetRefId(UnitIdProperty, value); }
		public Unit Unit { get => GetRefEntity(UnitProperty); set => SetRefEntity(UnitProperty, value); }

		/// <summary>
		/// 标准值
		/// </summary>
		[Label("标准值")]
		public static readonly Property<decimal> StandardValueProperty = P<CraftCardEquPara>.Register<decimal>(e => e.StandardValue);
		/// <summary>
		/// StandardValue and both limits are non-nullable decimals, so they can never hold null.
		/// Only Tolerance below is declared nullable.
		/// </summary>
		public decimal StandardValue { get => GetProperty(StandardValueProperty); set => SetProperty(StandardValueProperty, value); }

		/// <summary>
		/// 实际值上限
		/// </summary>
		[Label("实际值上限")]
		public static readonly Property<decimal> LimitUpperProperty = P<CraftCardEquPara>.Register<decimal>(e => e.LimitUpper);
		public decimal LimitUpper { get => GetProperty(LimitUpperProperty); set => SetProperty(LimitUpperProperty, value); }

		/// <summary>
		/// 实际值上限符号
		/// </summary>
		[Label("实际值上限符号")]
		public static readonly Property<CompareType> LimitMaxCompareProperty = P<CraftCardEquPara>.Register<CompareType>(e => e.LimitMaxCompare);
		/// <summary>
		/// The sign is stored apart from LimitUpper, and the two fields together define the upper
		/// bound, so changing one without the other changes what the limit means.
		/// </summary>
		public CompareType LimitMaxCompare { get => GetProperty(LimitMaxCompareProperty); set => SetProperty(LimitMaxCompareProperty, value); }

		/// <summary>
		/// 实际值下限
		/// </summary>
		[Label("实际值下限")]
		public static readonly Property<decimal> LimitLowerProperty = P<CraftCardEquPara>.Register<decimal>(e => e.LimitLower);
		public decimal LimitLower { get => GetProperty(LimitLowerProperty); set => SetProperty(LimitLowerProperty, value); }

		/// <summary>
		/// 实际值下限符号
		/// </summary>
		[Label("实际值下限符号")]
		public static readonly Property<CompareType> LimitLowCompareProperty = P<CraftCardEquPara>.Register<CompareType>(e => e.LimitLowCompare);
		/// <summary>
		/// This pairs with LimitLower in the same way LimitMaxCompare pairs with LimitUpper, giving
		/// the lower bound its comparison sign.
		/// </summary>
		public CompareType LimitLowCompare { get => GetProperty(LimitLowCompareProperty); set => SetProperty(LimitLowCompareProperty, value); }

		/// <summary>
		/// 备注
		/// </summary>
		[Label("备注")]
		public static readonly Property<string> RemarkProperty = P<CraftCardEquPara>.Register<string>(e => e.Remark);
		public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }

		/// <summary>
		/// 标准工艺卡
		/// </summary>
		[Label("标准工艺卡")]
		public static readonly IRefIdProperty CraftCardIdProperty = P<CraftCardEquPara>.RegisterRefId<double>(e => e.CraftCardId, Domain.ReferenceType.Parental);
		/// <summary>
		/// ReferenceType.Parental on CraftCardIdProperty marks the standard craft card as the owner
		/// of this child row. The equipment, spin plate and unit references use
		/// ReferenceType.Default instead.
		/// </summary>
		[Label("标准工艺卡")]
		public static readonly RefEntityProperty<StandardCraftCard> CraftCardProperty = P<CraftCardEquPara>.RegisterRef<StandardCraftCard>(e => e.CraftCard, CraftCardIdProperty);
		public double CraftCardId { get => GetRefId(CraftCardIdProperty); set => SetRefId(CraftCardIdProperty, value); }
		public StandardCraftCard CraftCard { get => GetRefEntity(CraftCardProperty); set => SetRefEntity(CraftCardProperty, value); }

		/// <summary>
		/// 机台编码
		/// </summary>
		[Label("机台编码")]
		public static readonly Property<string> MachineCodeProperty = P<CraftCardEquPara>.Register<string>(e => e.MachineCode);
		public string MachineCode { get => GetProperty(MachineCodeProperty); set => SetProperty(MachineCodeProperty, value); }

		/// <summary>
		/// 主机
		/// </summary>
		[Label("主机")]
		public static readonly Property<string> HostCodeProperty = P<CraftCardEquPara>.Register<string>(e => e.HostCode);
		public string HostCode { get => GetProperty(HostCodeProperty); set => SetProperty(HostCodeProperty, value); }
		
		/// <summary>
		/// 公差
		/// </summary>
		[Label("公差")]
		public static readonly Property<decimal?> ToleranceProperty = P<CraftCardEquPara>.Register<decimal?>(e => e.Tolerance);
		/// <summary>
		/// The type is nullable so a row can omit the tolerance. CraftCardEquipParaConfig rejects
		/// negative values under persistence rules but lets null through.
		/// </summary>
		public decimal? Tolerance { get => GetProperty(ToleranceProperty); set => SetProperty(ToleranceProperty, value); }

		/// <summary>
		/// 参数范围
		/// </summary>
		[Label("参数范围")]
		public static readonly Property<string> ParaRangeProperty = P<CraftCardEquPara>.Register<string>(e => e.ParaRange);
		public string ParaRange { get => GetProperty(ParaRangeProperty); set => SetProperty(ParaRangeProperty, value); }

		#region Phantom属性
		/// <summary>
		/// 设备编码
		/// </summary>
		[Label("设备编码")]
		public static readonly Property<string> EquipAccountCodeProperty = P<CraftCardEquPara>.RegisterView<string>(e => e.EquipAccountCode, p => p.EquipAccount.Code);
		/// <summary>
		/// This view property is defined by the path EquipAccount.Code, so its value comes from the
		/// referenced equipment. The phantom properties are switched on by Meta.EnablePhantoms in
		/// the config.
		/// </summary>
		public string EquipAccountCode { get => GetProperty(EquipAccountCodeProperty); set => SetProperty(EquipAccountCodeProperty, value); }

		/// <summary>
		/// 设备名称
		/// </summary>
		[Label("设备名称")]
		public static readonly Property<string> EquipAccountNameProperty = P<CraftCardEquPara>.RegisterView<string>(e => e.EquipAccountName, p => p.EquipAccount.Name);
		public string EquipAccountName { get => GetProperty(EquipAccountNameProperty); set => SetProperty(EquipAccountNameProperty, value); }

		/// <summary>
		/// 单位编码
		/// </summary>
		[Label("单位编码")]
		public static readonly Property<string> UnitCodeProperty = P<CraftCardEquPara>.RegisterView<string>(e => e.UnitCode, p => p.Unit.Code);
		/// <summary>
		/// UnitCode and UnitName expose only a getter, whereas the equipment view properties above
		/// also declare setters.
		/// </summary>
		public string UnitCode { get => GetProperty(UnitCodeProperty); }

		/// <summary>
		/// 单位名称
		/// </summary>
		[Label("单位名称")]
		public static readonly Property<string> UnitNameProperty = P<CraftCardEquPara>.RegisterView<string>(e => e.UnitName, p => p.Unit.Name);
		public string UnitName { get => GetProperty(UnitNameProperty); }
		#endregion
	}
}
