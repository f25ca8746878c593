/*
 * Entity that stores one row of an action priority table: three pairs of integer bounds (S1/S2,
 * O1/O2, D1/D2), optional remark, forecast and effect text, and the ApLevel the row assigns. Every
 * property reads and writes through a static registered Property object with GetProperty and
 * SetProperty, so there are no backing fields and the framework sees each value. The row belongs
 * to an FmeaStandard through a weak reference, made of an id property and an entity property
 * registered on top of it.
 */
using CYVIVO.Domain;
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO;

namespace CYVIVO.FMEA.Standards.ApStandards
{
	///<summary>
	/// 行动优先级（AP）<see cref="ActionPriorityStandard"/>
	///</summary> 
	[Serializable()]
	[RootEntity()]
	[Label("行动优先级（AP）"), DisplayMember("ApLevel")]
	public class ActionPriorityStandard : CYVIVO.Domain.DataEntity
	{
		/// <summary>
		/// Protected, so outside code cannot create rows with new; only this class and its
		/// subclasses can call it.
		/// </summary>
		protected ActionPriorityStandard()
		{
		}

		///<summary>
		/// S1
		///</summary>
		[Label("S1")]
		public static readonly Property<Int32> S1Property = RegisterProperty<ActionPriorityStandard, Int32>(e => e.S1);
		/// <summary>
		/// Paired with S2. The lookup in DesignActionPriorityStandardDao treats fields of these
		/// names as inclusive bounds: with S1 = 5 and S2 = 6, a score s of 5 or 6 matches, and 7
		/// does not.
		/// </summary>
		public Int32 S1
		{
			get { return GetProperty(S1Property); }
			set { SetProperty(S1Property, value); }
		}

		///<summary>
		/// S2
		///</summary>
		[Label("S2")]
		public static readonly Property<Int32> S2Property = RegisterProperty<ActionPriorityStandard, Int32>(e => e.S2);
		public Int32 S2
		{
			get { return GetProperty(S2Property); }
			set { SetProperty(S2Property, value); }
		}

		///<summary>
		/// O1
		///</summary>
		[Label("O1")]
		public static readonly Property<Int32> O1Property = RegisterProperty<ActionPriorityStandard, Int32>(e => e.O1);
		/// <summary>
		/// O1/O2 follow the same pattern as S1/S2 for the O score, and D1/D2 below do the same for
		/// the D score.
		/// </summary>
		public Int32 O1
		{
			get { return GetProperty(O1Property); }
			set { SetProperty(O1Property, value); }
		}

		///<summary>
		/// O2
		///</summary>
		[Label("O2")]
		public static readonly Property<Int32> O2Property = RegisterProperty<ActionPriorityStandard, Int32>(e => e.O2);
		public Int32 O2
		{
			get { return GetProperty(O2Property); }
			set { SetProperty(O2Property, value); }
		}

		///<summary>
		/// D1
		///</summary>
		[Label("D1")]
		public static readonly Property<Int32> D1Property = RegisterProperty<ActionPriorityStandard, Int32>(e => e.D1);
		public Int32 D1
		{
			get { return GetProperty(D1Property); }
			set { SetProperty(D1Property, value); }
		}

		///<summary>
		/// D2
		///</summary>
		[Label("D2")]
		public static readonly Property<Int32> D2Property = RegisterProperty<ActionPriorityStandard, Int32>(e => e.D2);
		public Int32 D2
		{
			get { return GetProperty(D2Property); }
			set { SetProperty(D2Property, value); }
		}

		///<summary>
		/// 备注
		///</summary>
		[Label("备注"), MaxLength(1000)]
		public static readonly Property<String> RemarkProperty = RegisterProperty<ActionPriorityStandard, String>(e => e.Remark);
		public String Remark
		{
			get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}

		///<summary>
		/// 发生的预测
		///</summary>
		[Label("发生的预测"), MaxLength(100)]
		public static readonly Property<String> ForecastProperty = RegisterProperty<ActionPriorityStandard, String>(e => e.Forecast);
		public String Forecast
		{
			get { return GetProperty(ForecastProperty); }
			set { SetProperty(ForecastProperty, value); }
		}

		///<summary>
		/// 影响
		///</summary>
		[Label("影响")]
		public static readonly Property<String> EffectProperty = RegisterProperty<ActionPriorityStandard, String>(e => e.Effect);
		public String Effect
		{
			get { return GetProperty(EffectProperty); }
			set { SetProperty(EffectProperty, value); }
		}

		///<summary>
		/// AP
		///</summary>
		[Label("AP")]
		public static readonly Property<ApLevel> ApLevelProperty = RegisterProperty<ActionPriorityStandard, ApLevel>(e => e.ApLevel);
		/// <summary>
		/// The class's DisplayMember attribute names this property.
		/// </summary>
		public ApLevel ApLevel
		{
			get { return GetProperty(ApLevelProperty); }
			set { SetProperty(ApLevelProperty, value); }
		}


		
		///<summary>
		/// 评估标准
		///</summary>
		public static readonly IRefIdProperty FmeaStandardIdProperty = RegisterRefId<ActionPriorityStandard, Double>(e => e.FmeaStandardId, ReferenceType.Weak);
		/// <summary>
		/// Registered as a weak reference id of type Double; setting it changes which FmeaStandard
		/// the row points to.
		/// </summary>
		public Double FmeaStandardId
		{
			get { return GetRefId(FmeaStandardIdProperty); }
			set { SetRefId(FmeaStandardIdProperty, value); }
		}
		/// <summary>
		/// Built on FmeaStandardIdProperty, so the entity and the id describe the same link rather
		/// than two separate values.
		/// </summary>
		public static readonly RefEntityProperty<FmeaStandard> FmeaStandardProperty = RegisterRef<ActionPriorityStandard, FmeaStandard>(e => e.FmeaStandard, FmeaStandardIdProperty);
		public FmeaStandard FmeaStandard
		{
			get { return GetRefEntity(FmeaStandardProperty); }
			set { SetRefEntity(FmeaStandardProperty, value); }
		}

	}
}
