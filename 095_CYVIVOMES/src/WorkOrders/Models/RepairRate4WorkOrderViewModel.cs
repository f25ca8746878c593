/*
 * Holds one work-order row of the repair-rate report beneath a RepairRate4ModelViewModel row,
 * which it references by id. Besides the order, product code, product name and spec text, it
 * carries the production total and the repair counts for the debug, aging, inspection and
 * completion stages. Each stage rate and the total repair rate are kept twice: once as a double
 * and once as a string. The double and the string in each pair are separate stored values: no code
 * here formats one from the other, so whoever fills a row must set both. Every value goes through
 * a registered managed property rather than a field.
 */
using CYVIVO.Domain;
using CYVIVO.LES;
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Tech;
using CYVIVO.Commom.Entities;
using CYVIVO.Resources;
using CYVIVO.DataAuth;
using CYVIVO.WMS;
using CYVIVO.Packages;
using CYVIVO.Core;
using CYVIVO.Items;
using CYVIVO.MED.Core;
using CYVIVO.ESop;
using CYVIVO.ObjectModel;
using CYVIVO.Interfaces;
using CYVIVO.Util;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.Inventory;

namespace CYVIVO.MES.WorkOrders.Models
{
    ///<summary>
    /// 维修率机型工单模型
    /// </summary>
    [Serializable]
    [RootEntity]
    
    public class RepairRate4WorkOrderViewModel : ViewModel
    {
        //IntelliDataGenerator CommandRuleBegin
        //IntelliDataGenerator CommandRuleEnd
        /// <summary>
        /// 维修率机型模型
        /// </summary>
        [Label("维修率机型模型")]
        public static readonly IRefIdProperty RepairRate4ModelViewModelIdProperty = P<RepairRate4WorkOrderViewModel>.RegisterRefId<double>(e => e.RepairRate4ModelViewModelId, ReferenceType.Strong);
        /// <summary>
        /// 维修率机型模型编号
        /// </summary>
        public Double RepairRate4ModelViewModelId
        {
        	// As with the parent link in RepairRate4ModelViewModel, the id is registered with
        	// RegisterRefId<double> and ReferenceType.Strong, read back through a Double cast and
        	// written boxed as object.
        	get{return (Double)GetRefId(RepairRate4ModelViewModelIdProperty);}
        	set{SetRefId(RepairRate4ModelViewModelIdProperty, (object)value);}
        }
        /// <summary>
        /// 维修率机型模型
        /// </summary>
        public static readonly RefEntityProperty<RepairRate4ModelViewModel> RepairRate4ModelViewModelProperty = P<RepairRate4WorkOrderViewModel>.RegisterRef<RepairRate4ModelViewModel>(e => e.RepairRate4ModelViewModel, RepairRate4ModelViewModelIdProperty);
        /// <summary>
        /// 维修率机型模型
        /// </summary>
        public RepairRate4ModelViewModel RepairRate4ModelViewModel
        {
        	// RepairRate4ModelViewModelProperty is registered on top of
        	// RepairRate4ModelViewModelIdProperty, so this reference and
        	// RepairRate4ModelViewModelId are one link to the owning model row. That model row
        	// groups work-order rows in its RepairRate4WorkOrderViewModels list.
        	get{return  GetRefEntity<RepairRate4ModelViewModel>(RepairRate4ModelViewModelProperty);}
        	set{SetRefEntity(RepairRate4ModelViewModelProperty, value);}
        }
        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> WorkOrderProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.WorkOrder);
        /// <summary>
        /// 工单
        /// </summary>
        public string WorkOrder
        {
        	// WorkOrder is free text, not a numeric id. This class does not tie it to the double
        	// ids kept in RepairRate4ModelViewModel.WorkOrderId or WoIdString.
        	get{return GetProperty<string>(WorkOrderProperty);}
        	set{this.SetProperty(WorkOrderProperty, value);}
        }
        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ProductCodeProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.ProductCode);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ProductCode
        {
        	// ProductCode, ProductName and Spec are independent strings. No lookup here fills the
        	// name or the spec from the code, so each one must be set when the row is built.
        	get{return GetProperty<string>(ProductCodeProperty);}
        	set{this.SetProperty(ProductCodeProperty, value);}
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.ProductName);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
        	get{return GetProperty<string>(ProductNameProperty);}
        	set{this.SetProperty(ProductNameProperty, value);}
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.Spec);
        /// <summary>
        /// 规格型号
        /// </summary>
        public string Spec
        {
        	get{return GetProperty<string>(SpecProperty);}
        	set{this.SetProperty(SpecProperty, value);}
        }
        /// <summary>
        /// 生产总数
        /// </summary>
        [Label("生产总数")]
        public static readonly Property<int> TotalProductionProperty = P<RepairRate4WorkOrderViewModel>.Register<int>(e => e.TotalProduction);
        /// <summary>
        /// 生产总数
        /// </summary>
        public int TotalProduction
        {
        	// TotalProduction is an int, like the stage repair counts. This class computes no rate
        	// from them, so any code that divides a count by this total must handle a total of
        	// zero itself.
        	get{return GetProperty<int>(TotalProductionProperty);}
        	set{this.SetProperty(TotalProductionProperty, value);}
        }
        /// <summary>
        /// 维修数(调试)
        /// </summary>
        [Label("维修数(调试)")]
        public static readonly Property<int> DebugRepairCountProperty = P<RepairRate4WorkOrderViewModel>.Register<int>(e => e.DebugRepairCount);
        /// <summary>
        /// 维修数(调试)
        /// </summary>
        public int DebugRepairCount
        {
        	// DebugRepairCount pairs with FinalAssemblyDebugPercentage and its Str form. The
        	// counts share their names with the model row, but the rates are called Percentage
        	// here and Rate there.
        	get{return GetProperty<int>(DebugRepairCountProperty);}
        	set{this.SetProperty(DebugRepairCountProperty, value);}
        }
        /// <summary>
        /// 总装调试(%)
        /// </summary>
        [Label("总装调试(%)")]
        public static readonly Property<double> FinalAssemblyDebugPercentageProperty = P<RepairRate4WorkOrderViewModel>.Register<double>(e => e.FinalAssemblyDebugPercentage);
        /// <summary>
        /// 总装调试(%)
        /// </summary>
        public double FinalAssemblyDebugPercentage
        {
        	// The double form of the debug rate is stored exactly as given. Numeric code can sort
        	// or total it, but FinalAssemblyDebugPercentageStr is neither derived from it nor
        	// updated by it.
        	get{return GetProperty<double>(FinalAssemblyDebugPercentageProperty);}
        	set{this.SetProperty(FinalAssemblyDebugPercentageProperty, value);}
        }
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> FinalAssemblyDebugPercentageStrProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.FinalAssemblyDebugPercentageStr);
        /// <summary>
        /// 属性名
        /// </summary>
        public string FinalAssemblyDebugPercentageStr
        {
        	// This is the string form of the debug rate. Setting FinalAssemblyDebugPercentage
        	// leaves it unchanged, so a row updated through only one member of the pair shows two
        	// different figures.
        	get{return GetProperty<string>(FinalAssemblyDebugPercentageStrProperty);}
        	set{this.SetProperty(FinalAssemblyDebugPercentageStrProperty, value);}
        }
        /// <summary>
        /// 维修数(老化)
        /// </summary>
        [Label("维修数(老化)")]
        public static readonly Property<int> AgingRepairCountProperty = P<RepairRate4WorkOrderViewModel>.Register<int>(e => e.AgingRepairCount);
        /// <summary>
        /// 维修数(老化)
        /// </summary>
        public int AgingRepairCount
        {
        	// AgingRepairCount pairs with FinalAssemblyStabilityTestPercentage, whose model-level
        	// counterpart is StabilityTestRate.
        	get{return GetProperty<int>(AgingRepairCountProperty);}
        	set{this.SetProperty(AgingRepairCountProperty, value);}
        }
        /// <summary>
        /// 总装稳定性测试(%)
        /// </summary>
        [Label("总装稳定性测试(%)")]
        public static readonly Property<double> FinalAssemblyStabilityTestPercentageProperty = P<RepairRate4WorkOrderViewModel>.Register<double>(e => e.FinalAssemblyStabilityTestPercentage);
        /// <summary>
        /// 总装稳定性测试(%)
        /// </summary>
        public double FinalAssemblyStabilityTestPercentage
        {
        	// Like the other doubles, this rate is stored with no range check. Both 0.05 and 5 are
        	// accepted, and the class does not fix which scale is in use.
        	get{return GetProperty<double>(FinalAssemblyStabilityTestPercentageProperty);}
        	set{this.SetProperty(FinalAssemblyStabilityTestPercentageProperty, value);}
        }
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> FinalAssemblyStabilityTestPercentageStrProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.FinalAssemblyStabilityTestPercentageStr);
        /// <summary>
        /// 属性名
        /// </summary>
        public string FinalAssemblyStabilityTestPercentageStr
        {
        	// This string companion of the stability-test rate is set independently of the double
        	// above.
        	get{return GetProperty<string>(FinalAssemblyStabilityTestPercentageStrProperty);}
        	set{this.SetProperty(FinalAssemblyStabilityTestPercentageStrProperty, value);}
        }
        /// <summary>
        /// 维修数(检测)
        /// </summary>
        [Label("维修数(检测)")]
        public static readonly Property<int> InspectionRepairCountProperty = P<RepairRate4WorkOrderViewModel>.Register<int>(e => e.InspectionRepairCount);
        /// <summary>
        /// 维修数(检测)
        /// </summary>
        public int InspectionRepairCount
        {
        	// InspectionRepairCount pairs with FinalAssemblyInspectionPercentage, which the model
        	// row names FinalAssemblyInspectionRate.
        	get{return GetProperty<int>(InspectionRepairCountProperty);}
        	set{this.SetProperty(InspectionRepairCountProperty, value);}
        }
        /// <summary>
        /// 总装检测(%)
        /// </summary>
        [Label("总装检测(%)")]
        public static readonly Property<double> FinalAssemblyInspectionPercentageProperty = P<RepairRate4WorkOrderViewModel>.Register<double>(e => e.FinalAssemblyInspectionPercentage);
        /// <summary>
        /// 总装检测(%)
        /// </summary>
        public double FinalAssemblyInspectionPercentage
        {
        	get{return GetProperty<double>(FinalAssemblyInspectionPercentageProperty);}
        	set{this.SetProperty(FinalAssemblyInspectionPercentageProperty, value);}
        }
        /// <summary>
        /// 总装检测(%)
        /// </summary>
        [Label("总装检测(%)")]
        public static readonly Property<string> FinalAssemblyInspectionPercentageStrProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.FinalAssemblyInspectionPercentageStr);
        /// <summary>
        /// 总装检测(%)
        /// </summary>
        public string FinalAssemblyInspectionPercentageStr
        {
        	// This text form of the inspection rate is stored apart from
        	// FinalAssemblyInspectionPercentage, and each must be assigned on its own.
        	get{return GetProperty<string>(FinalAssemblyInspectionPercentageStrProperty);}
        	set{this.SetProperty(FinalAssemblyInspectionPercentageStrProperty, value);}
        }
        /// <summary>
        /// 总维修率(%)
        /// </summary>
        [Label("总维修率(%)")]
        public static readonly Property<double> TotalRepairRatePercentageProperty = P<RepairRate4WorkOrderViewModel>.Register<double>(e => e.TotalRepairRatePercentage);
        /// <summary>
        /// 总维修率(%)
        /// </summary>
        public double TotalRepairRatePercentage
        {
        	// The total repair rate exists only at work-order level. RepairRate4ModelViewModel has
        	// no total-rate member, so a roll-up to the model row has no target property there.
        	get{return GetProperty<double>(TotalRepairRatePercentageProperty);}
        	set{this.SetProperty(TotalRepairRatePercentageProperty, value);}
        }
        /// <summary>
        /// 总维修率(%)
        /// </summary>
        [Label("总维修率(%)")]
        public static readonly Property<string> TotalRepairRatePercentageStrProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.TotalRepairRatePercentageStr);
        /// <summary>
        /// 总维修率(%)
        /// </summary>
        public string TotalRepairRatePercentageStr
        {
        	// This is the display text of the total repair rate, kept separately from
        	// TotalRepairRatePercentage like the other string pairs.
        	get{return GetProperty<string>(TotalRepairRatePercentageStrProperty);}
        	set{this.SetProperty(TotalRepairRatePercentageStrProperty, value);}
        }
        /// <summary>
        /// 完工维修数
        /// </summary>
        [Label("完工维修数")]
        public static readonly Property<int> CompletionRepairCountProperty = P<RepairRate4WorkOrderViewModel>.Register<int>(e => e.CompletionRepairCount);
        /// <summary>
        /// 完工维修数
        /// </summary>
        public int CompletionRepairCount
        {
        	// CompletionRepairCount and CompletionRepairRate use the same names as in
        	// RepairRate4ModelViewModel, so they copy across levels by name.
        	get{return GetProperty<int>(CompletionRepairCountProperty);}
        	set{this.SetProperty(CompletionRepairCountProperty, value);}
        }
        /// <summary>
        /// 完工维修率（%）
        /// </summary>
        [Label("完工维修率（%）")]
        public static readonly Property<double> CompletionRepairRateProperty = P<RepairRate4WorkOrderViewModel>.Register<double>(e => e.CompletionRepairRate);
        /// <summary>
        /// 完工维修率（%）
        /// </summary>
        public double CompletionRepairRate
        {
        	get{return GetProperty<double>(CompletionRepairRateProperty);}
        	set{this.SetProperty(CompletionRepairRateProperty, value);}
        }
        /// <summary>
        /// 完工维修率（%）
        /// </summary>
        [Label("完工维修率（%）")]
        public static readonly Property<string> CompletionRepairRateStrProperty = P<RepairRate4WorkOrderViewModel>.Register<string>(e => e.CompletionRepairRateStr);
        /// <summary>
        /// 完工维修率（%）
        /// </summary>
        public string CompletionRepairRateStr
        {
        	// CompletionRepairRateStr has no model-level counterpart. The model row keeps only the
        	// double CompletionRepairRate, so this text stays at work-order level.
        	get{return GetProperty<string>(CompletionRepairRateStrProperty);}
        	set{this.SetProperty(CompletionRepairRateStrProperty, value);}
        }
			
	}
}
