/*
 * Stores one record of a recipe dispatch to a machine: asset and machine codes, a dispatch count,
 * an end flag, a die-head id, the target address and the dispatched content. The class declares no
 * fields. Each value is reached through a static Property<T> registered with
 * P<BatchRecipeLog>.Register, and GetProperty and SetProperty read and write it by that key.
 * BatchRecipeLogConfig then maps every registered property to table BATCH_RECIPE_LOG and limits
 * the content column to 2000.
 */
using System;
using CYVIVO.Items;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductBatchRecipes
{
	
	[Serializable]
	[RootEntity]
	[Label("配方下发记录")]
	public class BatchRecipeLog : DataEntity
	{

		/// <summary>
		/// 机器编码属性
		/// </summary>
		[Label("机器编码")]
		public static readonly Property<string> AssetsCodeProperty = P<BatchRecipeLog>.Register<string>(e => e.AssetsCode);

		/// <summary>
		/// 机器编码
		/// </summary>
		public string AssetsCode
		{
			get { return GetProperty(AssetsCodeProperty); }
			set { SetProperty(AssetsCodeProperty, value); }
		}

		/// <summary>
		/// 下发次数属性
		/// </summary>
		[Label("下发次数")]
		public static readonly Property<int> RecipeSumProperty = P<BatchRecipeLog>.Register<int>(e => e.RecipeSum);

		/// <summary>
		/// 下发次数
		/// </summary>
		public int RecipeSum
		{
			get { return GetProperty(RecipeSumProperty); }
			set { SetProperty(RecipeSumProperty, value); }
		}
		/// <summary>
		/// 下发结束属性
		/// </summary>
		[Label("下发结束")]
		public static readonly Property<bool> IsEndProperty = P<BatchRecipeLog>.Register<bool>(e => e.IsEnd);

		/// <summary>
		/// 下发结束
		/// </summary>
		public bool IsEnd
		{
			get { return GetProperty(IsEndProperty); }
			set { SetProperty(IsEndProperty, value); }
		}
		/// <summary>
		/// 模头id属性
		/// </summary>
		[Label("模头ID")]
		public static readonly Property<double> DieHeadIdProperty = P<BatchRecipeLog>.Register<double>(e => e.DieHeadId);

		/// <summary>
		/// 模头id
		/// </summary>
		public double DieHeadId
		{
			get { return GetProperty(DieHeadIdProperty); }
			set { SetProperty(DieHeadIdProperty, value); }
		}

	/// <summary>
	/// 下发地址属性
	/// </summary>
	[Label("下发地址")]
	public static readonly Property<string> RecipeUrlProperty = P<BatchRecipeLog>.Register<string>(e => e.RecipeUrl);

	/// <summary>
	/// 下发地址
	/// </summary>
	public string RecipeUrl
	{
		get { return GetProperty(RecipeUrlProperty); }
		set { SetProperty(RecipeUrlProperty, value); }
	}

	/// <summary>
	/// 下发内容属性
	/// </summary>
	[Label("下发内容")]
	public static readonly Property<string> RecipeContentProperty = P<BatchRecipeLog>.Register<string>(e => e.RecipeContent);

	/// <summary>
	/// 下发内容
	/// </summary>
	public string RecipeContent
	{
		get { return GetProperty(RecipeContentProperty); }
		set { SetProperty(RecipeContentProperty, value); }
	}

	/// <summary>
	/// 设备编码属性
	/// </summary>
	[Label("设备编码")]
	public static readonly Property<string> MachineCodeProperty = P<BatchRecipeLog>.Register<string>(e => e.MachineCode);

	/// <summary>
	/// 设备编码
	/// </summary>
	public string MachineCode
	{
		get { return GetProperty(MachineCodeProperty); }
		set { SetProperty(MachineCodeProperty, value); }
	}
	}

	internal class BatchRecipeLogConfig : EntityConfig<BatchRecipeLog>
	{
		protected override void ConfigMeta()
		{
            // MapAllProperties covers every property registered above, so a newly added property
            // gets a column without editing this line.
            Meta.MapTable(@"BATCH_RECIPE_LOG").MapAllProperties();

            // Only RecipeContent gets an explicit length here; the other string columns keep
            // whatever length the mapping gives them.
            Meta.Property(BatchRecipeLog.RecipeContentProperty).ColumnMeta.HasLength(2000);

			this.Meta.EnablePhantoms();
		}
	}
}
