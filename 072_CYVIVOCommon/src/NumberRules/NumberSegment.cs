/*
 * Defines the number segment root entity, which identifies a code algorithm by an assembly name
 * (DllName) and a class name (AlgorithmClass). NumberRuleDetailIsKeyRule uses those two values to
 * create an instance of the algorithm, and NumberRuleDetailLengthRule selects its check by Name.
 * Name, DllName, AlgorithmClass and Type are all required.
 */
using System;

using CYVIVO.Common.Algorithm;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.NumberRules
{
	[Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("编码段")]
	[DisplayMember("Name")]
    public class NumberSegment : DataEntity
    {

		[Label("算法名称")]
		[Required]
		public static readonly Property<string> NameProperty = P<NumberSegment>.Register(e => e.Name);
		public string Name
		{
			get { return this.GetProperty(NameProperty); }
			set { this.SetProperty(NameProperty, value); }
		}

		[Label("DLL名")]
		[Required]
		public static readonly Property<string> DllNameProperty = P<NumberSegment>.Register(e => e.DllName);
		public string DllName
		{
			get { return this.GetProperty(DllNameProperty); }
			set { this.SetProperty(DllNameProperty, value); }
		}

		/// <summary>
		/// AlgorithmClass must be unique across segments and is capped at 200 characters by the
		/// attribute, while NumberSegmentConfig sets the column to 500. It is passed to
		/// Assembly.CreateInstance, so it must be the namespace-qualified type name.
		/// </summary>
		[Label("算法类名")]
		[Required]
        [NotDuplicate]
        [MaxLength(200)]
		public static readonly Property<string> AlgorithmClassProperty = P<NumberSegment>.Register(e => e.AlgorithmClass);
		public string AlgorithmClass
		{
			get { return this.GetProperty(AlgorithmClassProperty); }
			set { this.SetProperty(AlgorithmClassProperty, value); }
		}

		[Label("算法类型")]
		[Required]
		public static readonly Property<AlgorithmType> TypeProperty = P<NumberSegment>.Register(e => e.Type);
		public AlgorithmType Type
		{
			get { return this.GetProperty(TypeProperty); }
			set { this.SetProperty(TypeProperty, value); }
		}


		/// <summary>
		/// NumberSegmentDisableRule checks references only when Status is 有效.
		/// </summary>
		[Label("状态")]
		public static readonly Property<StatusType> StatusProperty = P<NumberSegment>.Register(e => e.Status);
		public StatusType Status
		{
			get { return this.GetProperty(StatusProperty); }
			set { this.SetProperty(StatusProperty, value); }
		}
	}
}
