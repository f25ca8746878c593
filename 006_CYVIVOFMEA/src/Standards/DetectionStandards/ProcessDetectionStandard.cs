/*
 * Detection-standard variant that adds DetectAbility, Maturity and Chance text fields to the
 * Index, Example and FmeaStandard link inherited from DetectionStandard. It has the same three
 * fields as DesignDetectionStandard, declared separately so that each class registers its own
 * Property objects. ProcessDetectionStandardConfig maps it to table FMEA_PRO_D_STD and sets these
 * columns to length 3000.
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
	/// 探测度（D）<see cref="ProcessDetectionStandard"/>
	///</summary> 
	[Serializable()]
	[RootEntity()]
	[Label("探测度（D）"), DisplayMember("Index")]
	public class ProcessDetectionStandard : DetectionStandard
	{
		///<summary>
		/// 探测能力
		///</summary>
		[Label("探测能力"), MaxLength(1000)]
		public static readonly Property<String> DetectAbilityProperty = RegisterProperty<ProcessDetectionStandard, String>(e => e.DetectAbility);
		/// <summary>
		/// Read and written through DetectAbilityProperty, which the config also uses to set the
		/// column length.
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
		public static readonly Property<String> MaturityProperty = RegisterProperty<ProcessDetectionStandard, String>(e => e.Maturity);
		public String Maturity
		{
			get { return GetProperty(MaturityProperty); }
			set { SetProperty(MaturityProperty, value); }
		}

		///<summary>
		/// 探测机会
		///</summary>
		[Label("探测机会"), MaxLength(1000)]
		public static readonly Property<String> ChanceProperty = RegisterProperty<ProcessDetectionStandard, String>(e => e.Chance);
		public String Chance
		{
			get { return GetProperty(ChanceProperty); }
			set { SetProperty(ChanceProperty, value); }
		}



	}
}
