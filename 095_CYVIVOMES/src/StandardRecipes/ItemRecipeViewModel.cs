/*
 * Holds one row that pairs a machine, a standard recipe and a piece of equipment, each given as a
 * code string and a name string. Each field is registered once as a static property through
 * P<ItemRecipeViewModel>.Register and is read or written only through GetProperty and SetProperty.
 * The class adds no logic, checks or defaults of its own. It derives from ViewModel, unlike
 * StandardRecipe, which derives from RecipeBase.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Items.ItemGroups;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.StandardRecipes
{
	/// <summary>
	/// RecipeViewModel (ItemRecipeViewModel)。
	/// </summary>
	[CYVIVO.Domain.RootEntity]
	[System.SerializableAttribute]
	public partial class ItemRecipeViewModel : CYVIVO.Domain.ViewModel
	{
		#region 属性定义
		/// <summary>
		/// 机台编码
		/// </summary>
		[CYVIVO.ObjectModel.Label("机台编码")]
	    public static readonly CYVIVO.Domain.Property<string> MachineCodeProperty = CYVIVO.Domain.P<ItemRecipeViewModel>.Register(e => e.MachineCode); 
	
	    /// <summary>
	    /// 机台编码
	    /// </summary>
		public string MachineCode
	    {
	        get
	        {
	            // Returns the value stored under MachineCodeProperty. Every property in this class
	            // reads and writes through its static registered property in the same way.
	            return this.GetProperty(MachineCodeProperty);
	        }
	        set
	        {
	            // Passes the value to SetProperty under MachineCodeProperty. Unlike the fields of
	            // StandardRecipe, none of these fields carries a Required attribute.
	            this.SetProperty(MachineCodeProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 机台名称
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("机台名称")]
	    public static readonly CYVIVO.Domain.Property<string> MachineNameProperty = CYVIVO.Domain.P<ItemRecipeViewModel>.Register(e => e.MachineName); 
	
	    /// <summary>
	    /// 机台名称
	    /// </summary>
		public string MachineName
	    {
	        get
	        {
	            return this.GetProperty(MachineNameProperty);
	        }
	        set
	        {
	            this.SetProperty(MachineNameProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 标准配方编码
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("标准配方编码")]
	    public static readonly CYVIVO.Domain.Property<string> StandardRecipeCodeProperty = CYVIVO.Domain.P<ItemRecipeViewModel>.Register(e => e.StandardRecipeCode); 
	
	    /// <summary>
	    /// 标准配方编码
	    /// </summary>
		public string StandardRecipeCode
	    {
	        get
	        {
	            // The standard recipe code and name are plain strings here, not a reference to a
	            // StandardRecipe entity. Nothing in this class ties them to a stored recipe.
	            return this.GetProperty(StandardRecipeCodeProperty);
	        }
	        set
	        {
	            this.SetProperty(StandardRecipeCodeProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 标准配方名称
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("标准配方名称")]
	    public static readonly CYVIVO.Domain.Property<string> StandardRecipeNameProperty = CYVIVO.Domain.P<ItemRecipeViewModel>.Register(e => e.StandardRecipeName); 
	
	    /// <summary>
	    /// 标准配方名称
	    /// </summary>
		public string StandardRecipeName
	    {
	        get
	        {
	            return this.GetProperty(StandardRecipeNameProperty);
	        }
	        set
	        {
	            this.SetProperty(StandardRecipeNameProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 设备编码
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("设备编码")]
	    public static readonly CYVIVO.Domain.Property<string> EquipAccountCodeProperty = CYVIVO.Domain.P<ItemRecipeViewModel>.Register(e => e.EquipAccountCode); 
	
	    /// <summary>
	    /// 设备编码
	    /// </summary>
		public string EquipAccountCode
	    {
	        get
	        {
	            // The equipment code and name are also plain strings. Whatever fills this view
	            // model must keep them consistent with each other.
	            return this.GetProperty(EquipAccountCodeProperty);
	        }
	        set
	        {
	            this.SetProperty(EquipAccountCodeProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 设备名称
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("设备名称")]
	    public static readonly CYVIVO.Domain.Property<string> EquipAccountNameProperty = CYVIVO.Domain.P<ItemRecipeViewModel>.Register(e => e.EquipAccountName); 
	
	    /// <summary>
	    /// 设备名称
	    /// </summary>
		public string EquipAccountName
	    {
	        get
	        {
	            return this.GetProperty(EquipAccountNameProperty);
	        }
	        set
	        {
	            this.SetProperty(EquipAccountNameProperty, value);
	        }
	    }
	          #endregion //属性定义
	}
}
