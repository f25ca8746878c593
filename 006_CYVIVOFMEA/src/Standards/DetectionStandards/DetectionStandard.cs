/*
 * Base entity for detection scales, holding an integer Index, an Example text and a weak reference
 * to the owning FmeaStandard. The reference is kept as an id property with an entity property
 * registered on it. DesignDetectionStandard, MsrDetectionStandard and ProcessDetectionStandard
 * extend this class, and each config maps its subclass to its own table. Values go through static
 * registered Property objects, not fields.
 */
using CYVIVO.Domain;
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
	///<summary>
	/// 探测度（D）<see cref="DetectionStandard"/>
	///</summary> 
	[Serializable()]
	[RootEntity()]
	[Label("探测度（D）"), DisplayMember("Index")]
	public class DetectionStandard : CYVIVO.Domain.DataEntity
	{
		/// <summary>
		/// Protected, so only this class and its subclasses can call it; outside code cannot use
		/// new.
		/// </summary>
		protected DetectionStandard()
		{
		}

		///<summary>
		/// D
		///</summary>
		[Label("D")]
		public static readonly Property<Int32> IndexProperty = RegisterProperty<DetectionStandard, Int32>(e => e.Index);
		/// <summary>
		/// Named as the entity's display member, and the DAOs sort by it in descending order.
		/// </summary>
		public Int32 Index
		{
			get { return GetProperty(IndexProperty); }
			set { SetProperty(IndexProperty, value); }
		}

		///<summary>
		/// 企业或产品示例
		///</summary>
		[Label("企业或产品示例"), MaxLength(1000)]
		public static readonly Property<String> ExampleProperty = RegisterProperty<DetectionStandard, String>(e => e.Example);
		public String Example
		{
			get { return GetProperty(ExampleProperty); }
			set { SetProperty(ExampleProperty, value); }
		}


		///<summary>
		/// 评估标准
		///</summary>
		[Label("评估标准")]
		public static readonly IRefIdProperty FmeaStandardIdProperty = RegisterRefId<DetectionStandard, Double>(e => e.FmeaStandardId, ReferenceType.Weak);
		public Double FmeaStandardId
		{
			get { return GetRefId(FmeaStandardIdProperty); }
			set { SetRefId(FmeaStandardIdProperty, value); }
		}
		/// <summary>
		/// Registered on FmeaStandardIdProperty, so the entity and its id stand for one link.
		/// </summary>
		public static readonly RefEntityProperty<FmeaStandard> FmeaStandardProperty = RegisterRef<DetectionStandard, FmeaStandard>(e => e.FmeaStandard, FmeaStandardIdProperty);
		public FmeaStandard FmeaStandard
		{
			get { return GetRefEntity(FmeaStandardProperty); }
			set { SetRefEntity(FmeaStandardProperty, value); }
		}

	}
}
