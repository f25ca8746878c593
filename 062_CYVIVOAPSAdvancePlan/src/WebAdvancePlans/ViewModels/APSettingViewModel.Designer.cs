using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Serialization;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans.ViewModels
{
	[Serializable]//Executor:UniversalGenerator
	[RootEntity]//Executor:UniversalGenerator
	[Label("设置")]//Executor:UniversalGenerator
	public class APSettingViewModel : global::CYVIVO.Domain.ViewModel
	{
		#region 属性定义

		[Label("开始偏移周数")]//Executor:UniversalGenerator
		public static readonly Property<double> BeginOffsetWeeksProperty = P<APSettingViewModel>.Register(e => e.BeginOffsetWeeks);//Executor:UniversalGenerator
		public double BeginOffsetWeeks //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(BeginOffsetWeeksProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(BeginOffsetWeeksProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("结束偏移周数")]//Executor:UniversalGenerator
		public static readonly Property<double> EndOffsetWeeksProperty = P<APSettingViewModel>.Register(e => e.EndOffsetWeeks);//Executor:UniversalGenerator
		public double EndOffsetWeeks //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(EndOffsetWeeksProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(EndOffsetWeeksProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("图形高度")]//Executor:UniversalGenerator
		public static readonly Property<double> HeightProperty = P<APSettingViewModel>.Register(e => e.Height);//Executor:UniversalGenerator
		public double Height //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(HeightProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(HeightProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("图形宽度")]//Executor:UniversalGenerator
		public static readonly Property<double> WidthProperty = P<APSettingViewModel>.Register(e => e.Width);//Executor:UniversalGenerator
		public double Width //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(WidthProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(WidthProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("水平预警值（%）")]//Executor:UniversalGenerator
		public static readonly Property<double> WarningValueProperty = P<APSettingViewModel>.Register(e => e.WarningValue);//Executor:UniversalGenerator
		public double WarningValue //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(WarningValueProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(WarningValueProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("可见资源")]//Executor:UniversalGenerator
		public static readonly Property<string> ResourceGroupIdProperty = P<APSettingViewModel>.Register(e => e.ResourceGroupId);//Executor:UniversalGenerator
		public string ResourceGroupId //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ResourceGroupIdProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ResourceGroupIdProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("可见资源显示")]//Executor:UniversalGenerator
		public static readonly Property<string> ResourceGroupId_DisplayProperty = P<APSettingViewModel>.Register(e => e.ResourceGroupId_Display);//Executor:UniversalGenerator
		public string ResourceGroupId_Display //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ResourceGroupId_DisplayProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ResourceGroupId_DisplayProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("制程类型")]//Executor:UniversalGenerator
		public static readonly Property<string> ProcessTechTypeIdProperty = P<APSettingViewModel>.Register(e => e.ProcessTechTypeId);//Executor:UniversalGenerator
		public string ProcessTechTypeId //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ProcessTechTypeIdProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ProcessTechTypeIdProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("制程类型显示")]//Executor:UniversalGenerator
		public static readonly Property<string> ProcessTechTypeId_DisplayProperty = P<APSettingViewModel>.Register(e => e.ProcessTechTypeId_Display);//Executor:UniversalGenerator
		public string ProcessTechTypeId_Display //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(ProcessTechTypeId_DisplayProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(ProcessTechTypeId_DisplayProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("显示周期")]//Executor:UniversalGenerator
		public static readonly Property<DateCycleType> DisplayCycleProperty = P<APSettingViewModel>.Register(e => e.DisplayCycle);//Executor:UniversalGenerator
		public DateCycleType DisplayCycle //Executor:UniversalGenerator
		{
			get
			{
				return this.GetProperty(DisplayCycleProperty);//Executor:UniversalGenerator
			}
			set
			{
				this.SetProperty(DisplayCycleProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("显示资源组")]//Executor:UniversalGenerator
		public static readonly Property<bool> ShowResourceGroupProperty = P<APSettingViewModel>.Register(e => e.ShowResourceGroup);//Executor:UniversalGenerator
		public bool ShowResourceGroup //Executor:UniversalGenerator
		{
			get
			{
				return GetProperty(ShowResourceGroupProperty);//Executor:UniversalGenerator
			}
			set
			{
				SetProperty(ShowResourceGroupProperty, value);//Executor:UniversalGenerator
			}
		}

		#endregion
	}
}
