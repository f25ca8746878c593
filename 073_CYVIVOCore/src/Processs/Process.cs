/*
 * Defines the Process root entity: a required, unique code and name plus a PrimaryName that ties
 * it to one ProcessNameEnum value. The config maps it to the TECH_PROCESS table with an index on
 * the name column.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;

namespace CYVIVO.Core.Processs 
{
	/// <summary>
	///工序
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("工序")]
	[DisplayMember("Name")]
	public class Process : DataEntity
	{
		#region Properties
		
		/// <summary>
		///编码
		/// </summary>
		[Required]
		[MaxLength(40)]
		[NotDuplicate]
		[Label("编码")]
		public static readonly Property<string> CodeProperty = P<Process>.Register(e => e.Code);
		
		public string Code
		{
			get
			{
				return this.GetProperty(CodeProperty);
			}
			set
			{
				this.SetProperty(CodeProperty, value);
			}
		}
		
		/// <summary>
		///名称
		/// </summary>
		[Required]
		[MaxLength(40)]
		[NotDuplicate]
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<Process>.Register(e => e.Name);
		
		public string Name
		{
			get
			{
				return this.GetProperty(NameProperty);
			}
			set
			{
				this.SetProperty(NameProperty, value);
			}
		}
		
		/// <summary>
		///工序名字标识
        /// </summary>
        [Label("工序名字标识")]
		public static readonly Property<Enums.ProcessNameEnum> PrimaryNameProperty = P<Process>.Register(e => e.PrimaryName);
		
		/// <summary>
		/// Holds one ProcessNameEnum value. Because aliases share values, setting LS or WireDrawing
		/// stores the same value, 3.
		/// </summary>
		public Enums.ProcessNameEnum PrimaryName
		{
			get
			{
				return this.GetProperty(PrimaryNameProperty);
			}
			set
			{
				this.SetProperty(PrimaryNameProperty, value);
			}
		}
		
		#endregion
	}

	internal class ProcessConfig : EntityConfig<Process>
	{
		protected override void ConfigMeta()
		{
			#region 表映射
			
			this.Meta.MapTable("TECH_PROCESS").MapAllProperties();
			
			#endregion
			
			#region 索引
			
			// Only Name gets an explicit index. Code is also checked for duplicates but has no
			// index declared here.
			this.Meta.Property(Process.NameProperty).ColumnMeta.HasIndex();
			
			#endregion
			
            this.Meta.EnablePhantoms();
		}
	}
}
