/*
 * Detection-standard variant labelled as the M scale. It adds three text fields to the inherited
 * Index, Example and FmeaStandard link: the effectiveness of monitoring messages and system
 * response, diagnostic monitoring or perception criteria, and system or human response criteria.
 * Each value goes through its registered static Property. MsrDetectionStandardConfig maps the
 * class to table FMEA_MSR_D_STD and sets these columns to length 3000.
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
	/// 监测度（M）<see cref="MsrDetectionStandard"/>
	///</summary> 
	[Serializable()]
	[RootEntity()]
	[Label("监测度（M）"), DisplayMember("Index")]
	public class MsrDetectionStandard : DetectionStandard
	{
		///<summary>
		/// 监视通知及系统响应的有效性
		///</summary>
		[Label("监视通知及系统响应的有效性"), MaxLength(1000)]
		public static readonly Property<String> MessageResponseEffectivenessProperty = RegisterProperty<MsrDetectionStandard, String>(e => e.MessageResponseEffectiveness);
		/// <summary>
		/// Read and written through MessageResponseEffectivenessProperty, the object the config
		/// uses to size the column.
		/// </summary>
		public String MessageResponseEffectiveness
		{
			get { return GetProperty(MessageResponseEffectivenessProperty); }
			set { SetProperty(MessageResponseEffectivenessProperty, value); }
		}

		///<summary>
		/// 诊断监视/感知标准
		///</summary>
		[Label("诊断监视/感知标准"), MaxLength(1000)]
		public static readonly Property<String> DiagnosePerceptionStandardProperty = RegisterProperty<MsrDetectionStandard, String>(e => e.DiagnosePerceptionStandard);
		public String DiagnosePerceptionStandard
		{
			get { return GetProperty(DiagnosePerceptionStandardProperty); }
			set { SetProperty(DiagnosePerceptionStandardProperty, value); }
		}

		///<summary>
		/// 系统响应/人体反应标准
		///</summary>
		[Label("系统响应/人体反应标准"), MaxLength(1000)]
		public static readonly Property<String> SystemHumanStandardProperty = RegisterProperty<MsrDetectionStandard, String>(e => e.SystemHumanStandard);
		public String SystemHumanStandard
		{
			get { return GetProperty(SystemHumanStandardProperty); }
			set { SetProperty(SystemHumanStandardProperty, value); }
		}



	}
}
