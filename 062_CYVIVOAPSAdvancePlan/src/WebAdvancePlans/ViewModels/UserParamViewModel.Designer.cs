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
	[Label("用户参数")]//Executor:UniversalGenerator
	public class UserParamViewModel : global::CYVIVO.Domain.ViewModel
	{
		#region 属性定义

		[Label("产能含外协")]//Executor:UniversalGenerator
		public static readonly Property<bool> CapaIncludeOutProperty = P<UserParamViewModel>.Register(e => e.CapaIncludeOut);//Executor:UniversalGenerator
		public bool CapaIncludeOut //Executor:UniversalGenerator
		{
			get
			{
				return GetProperty(CapaIncludeOutProperty);//Executor:UniversalGenerator
			}
			set
			{
				SetProperty(CapaIncludeOutProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("产能含加班")]//Executor:UniversalGenerator
		public static readonly Property<bool> CapaIncludeOTProperty = P<UserParamViewModel>.Register(e => e.CapaIncludeOT);//Executor:UniversalGenerator
		public bool CapaIncludeOT //Executor:UniversalGenerator
		{
			get
			{
				return GetProperty(CapaIncludeOTProperty);//Executor:UniversalGenerator
			}
			set
			{
				SetProperty(CapaIncludeOTProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("已排单/未排单")]//Executor:UniversalGenerator
		public static readonly Property<bool> DoArrangeProperty = P<UserParamViewModel>.Register(e => e.DoArrange);//Executor:UniversalGenerator
		public bool DoArrange //Executor:UniversalGenerator
		{
			get
			{
				return GetProperty(DoArrangeProperty);//Executor:UniversalGenerator
			}
			set
			{
				SetProperty(DoArrangeProperty, value);//Executor:UniversalGenerator
			}
		}

		[Label("实单/非实单")]//Executor:UniversalGenerator
		public static readonly Property<bool> IsRealOrderProperty = P<UserParamViewModel>.Register(e => e.IsRealOrder);//Executor:UniversalGenerator
		public bool IsRealOrder //Executor:UniversalGenerator
		{
			get
			{
				return GetProperty(IsRealOrderProperty);//Executor:UniversalGenerator
			}
			set
			{
				SetProperty(IsRealOrderProperty, value);//Executor:UniversalGenerator
			}
		}

		#endregion
	}
}
