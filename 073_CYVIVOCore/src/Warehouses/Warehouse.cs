/*
 * Defines the Warehouse root entity, whose code and name are each required, unique and at most 80
 * characters. It is shown by its code and mapped to the WH table.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.MetaModel;

namespace CYVIVO.Core.Warehouses 
{
	/// <summary>
	///仓库
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("仓库")]
	[DisplayMember("Code")]
	public class Warehouse : DataEntity
	{
		#region Properties
		
		/// <summary>
		///编码
		/// </summary>
		[Required]
		[NotDuplicate]
		[MaxLength(80)]
		[Label("编码")]
		public static readonly Property<string> CodeProperty = P<Warehouse>.Register(e => e.Code);
		/// <summary>
		/// Code is the display member, so it is what represents a warehouse rather than Name.
		/// </summary>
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
		
		///<summary>
		///名称
		///</summary>
		[Required]
		[NotDuplicate]
		[MaxLength(80)]
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<Warehouse>.Register(e => e.Name);
		/// <summary>
		/// Name has the same rules as Code but, unlike Process.Name, gets no index in the config.
		/// </summary>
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
		
		#endregion
	}

	internal class WarehouseConfig : EntityConfig<Warehouse>
	{
		protected override void ConfigMeta()
		{
			#region 表映射
			
			this.Meta.MapTable("WH").MapAllProperties();
			
			#endregion
			
            this.Meta.EnablePhantoms();
		}
	}
}
