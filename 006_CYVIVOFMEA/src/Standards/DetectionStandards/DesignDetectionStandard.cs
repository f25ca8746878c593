/*
 * Detection-standard variant that adds three free-text columns, DetectAbility, Maturity and
 * Chance, to the Index, Example and FmeaStandard link inherited from DetectionStandard. Each value
 * goes through its registered static Property. DesignDetectionStandardConfig maps the class to its
 * own table and sets these columns to length 3000.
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
	/// 探测度（D）<see cref="DesignDetectionStandard"/>
	///</summary> 
	[Serializable()]
	[RootEntity()]
	[Label("探测度（D）")]
	public class DesignDetectionStandard : DetectionStandard
	{
		///<summary>
		/// 探测能力
		///</summary>
		[Label("探测能力"), MaxLength(1000)]
		public static readonly Property<String> DetectAbilityProperty = RegisterProperty<DesignDetectionStandard, String>(e => e.DetectAbility);
		/// <summary>
		/// Read and written through DetectAbilityProperty, the same object the config uses to size
		/// the column.
		/// </summary>
		public String DetectAbility
		{
			get { return GetProperty(DetectAbilityProperty); }
			set { SetProperty(DetectAbilityProperty, value); }
		}

		///<summary>
		/// 探测方法成熟度
		///</summary>
		[Label("探测方法成熟度"), MaxLength(1000)]
		public static readonly Property<String> MaturityProperty = RegisterProperty<DesignDetectionStandard, String>(e => e.Maturity);
		public String Maturity
		{
			get { return GetProperty(MaturityProperty); }
			set { SetProperty(MaturityProperty, value); }
		}

		///<summary>
		/// 探测机会
		///</summary>
		[Label("探测机会"), MaxLength(1000)]
		public static readonly Property<String> ChanceProperty = RegisterProperty<DesignDetectionStandard, String>(e => e.Chance);
		public String Chance
		{
			get { return GetProperty(ChanceProperty); }
			set { SetProperty(ChanceProperty, value); }
		}



	}
}
