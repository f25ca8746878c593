/*
 * Defines the WorkforceScheduling entity and its configuration class. The entity records, for one
 * machine and venue, how many regular and temporary staff are present and on leave, plus a support
 * headcount. The machine is an optional reference to a WipResource held as a nullable double id.
 * The other fields are one string and five ints, stored through GetProperty and SetProperty.
 * WorkforceSchedulingConfig maps the entity to the Workforce_Scheduling table and declares no
 * validation rules.
 */
using System;
using System.Xml.Serialization;

using Newtonsoft.Json;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

using CYVIVO.Resources.WipResources;
namespace CYVIVO.MES.SuperToBigGoods
{
	/// <summary>
	/// 工序人员安排 (WorkforceScheduling)。
	/// </summary>
	[CYVIVO.Domain.RootEntity]
	[System.SerializableAttribute]
	[CriteriaQuery]
	[CYVIVO.ObjectModel.Label("工序人员安排")]
	public partial class WorkforceScheduling : CYVIVO.Domain.DataEntity
	{
		#region 属性定义
		
	    /// <summary>
	    /// 机台号
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("机台号")]
	    public static readonly CYVIVO.Domain.IRefIdProperty MachineIdProperty = CYVIVO.Domain.P<WorkforceScheduling>.RegisterRefId(e => e.MachineId, CYVIVO.Domain.ReferenceType.Normal);
	
	    /// <summary>
	    /// 机台号
	    /// </summary>
	    public  System.Nullable<double> MachineId
	    {
	        get
	        {
	            // The result of GetRefNullableId is cast to double?, so MachineId can be null when
	            // no machine is linked. This differs from the non-nullable ItemGroupId on
	            // StandardRecipe.
	            return (double?)GetRefNullableId(MachineIdProperty);
	        }
	        set
	        {
	             // Accepts null, which the nullable type allows for a record that has no machine.
	             SetRefNullableId(MachineIdProperty, value);
	        }
	    }
	          
		#region 引用属性 Machine 机台号

		/// <summary>
		/// 机台号 (Machine)。
		/// </summary>
		[CYVIVO.ObjectModel.Label("机台号")]
	    public static readonly CYVIVO.Domain.RefEntityProperty<WipResource> MachineProperty = CYVIVO.Domain.P <WorkforceScheduling>.RegisterRef(e => e.Machine, MachineIdProperty);
	
		/// <summary>
		/// This is the entity side of the machine link. It is registered on MachineIdProperty, so
		/// it and MachineId describe the same WipResource reference.
		/// </summary>
		public CYVIVO.Resources.WipResources.WipResource Machine
		{
			get
			{
				return GetRefEntity(MachineProperty);
			}
            set
            {
                SetRefEntity(MachineProperty, value);
            }
		}
		#endregion

	    /// <summary>
	    /// 场地
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("场地")]
	    public static readonly CYVIVO.Domain.Property<string> VenueProperty = CYVIVO.Domain.P<WorkforceScheduling>.Register(e => e.Venue); 
	
	    /// <summary>
	    /// 场地
	    /// </summary>
		public string Venue
	    {
	        get
	        {
	            return this.GetProperty(VenueProperty);
	        }
	        set
	        {
	            this.SetProperty(VenueProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 正式工出勤人数
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("正式工出勤人数")]
	    public static readonly CYVIVO.Domain.Property<int> AttendOutEmpProperty = CYVIVO.Domain.P<WorkforceScheduling>.Register(e => e.AttendOutEmp); 
	
	    /// <summary>
	    /// 正式工出勤人数
	    /// </summary>
		public int AttendOutEmp
	    {
	        get
	        {
	            // The five headcounts are stored independently. This class derives no total from
	            // them, for example present plus on-leave regular staff.
	            return this.GetProperty(AttendOutEmpProperty);
	        }
	        set
	        {
	            this.SetProperty(AttendOutEmpProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 正式工请假人数
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("正式工请假人数")]
	    public static readonly CYVIVO.Domain.Property<int> AttendNotEmpProperty = CYVIVO.Domain.P<WorkforceScheduling>.Register(e => e.AttendNotEmp); 
	
	    /// <summary>
	    /// 正式工请假人数
	    /// </summary>
		public int AttendNotEmp
	    {
	        get
	        {
	            return this.GetProperty(AttendNotEmpProperty);
	        }
	        set
	        {
	            this.SetProperty(AttendNotEmpProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 临时工出勤人数
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("临时工出勤人数")]
	    public static readonly CYVIVO.Domain.Property<int> TempOutEmpProperty = CYVIVO.Domain.P<WorkforceScheduling>.Register(e => e.TempOutEmp); 
	
	    /// <summary>
	    /// 临时工出勤人数
	    /// </summary>
		public int TempOutEmp
	    {
	        get
	        {
	            return this.GetProperty(TempOutEmpProperty);
	        }
	        set
	        {
	            this.SetProperty(TempOutEmpProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 临时工请假人数
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("临时工请假人数")]
	    public static readonly CYVIVO.Domain.Property<int> TempNotEmpProperty = CYVIVO.Domain.P<WorkforceScheduling>.Register(e => e.TempNotEmp); 
	
	    /// <summary>
	    /// 临时工请假人数
	    /// </summary>
		public int TempNotEmp
	    {
	        get
	        {
	            return this.GetProperty(TempNotEmpProperty);
	        }
	        set
	        {
	            this.SetProperty(TempNotEmpProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 支援人数
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("支援人数")]
	    public static readonly CYVIVO.Domain.Property<int> SupportEmpProperty = CYVIVO.Domain.P<WorkforceScheduling>.Register(e => e.SupportEmp); 
	
	    /// <summary>
	    /// 支援人数
	    /// </summary>
		public int SupportEmp
	    {
	        get
	        {
	            // SupportEmp is kept separate from the regular and temporary counts and is not
	            // added into either.
	            return this.GetProperty(SupportEmpProperty);
	        }
	        set
	        {
	            this.SetProperty(SupportEmpProperty, value);
	        }
	    }
	          #endregion //属性定义
	}
}


namespace CYVIVO.MES.SuperToBigGoods
{
	internal class WorkforceSchedulingConfig: CYVIVO.MetaModel.EntityConfig<WorkforceScheduling>
	{                                              
		 protected override void ConfigMeta()
	    {
	        // Maps every registered property to the Workforce_Scheduling table, then applies
	        // EnablePhantoms in the same way as SuperToBigGoodConfig.
	        Meta.MapTable("Workforce_Scheduling").MapAllProperties()
				.EnablePhantoms();
	    }
			
	    /// <summary>
	    /// Declares no rules, so this configuration checks none of the fields, including Machine.
	    /// </summary>
	    protected override void AddValidations(IValidationDeclarer rules)
	    {
	    }
	}
}
