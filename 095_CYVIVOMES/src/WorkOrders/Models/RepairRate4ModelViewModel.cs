/*
 * Holds one per-model row of a repair-rate report: the production total, repair counts for the
 * debug, aging, inspection and completion stages, and a rate value for each stage, all stored
 * through registered managed properties rather than backing fields. The row is linked by id to a
 * parent RepairRateViewModel and owns a list of per-work-order rows, and each of those rows points
 * back to its model row. The rates are plain stored values: no code in the class derives them from
 * the counts, so whoever fills the row sets both. The work order ids gathered for the row are kept
 * as JSON array text in WoIdString, which GetWoIds parses and AddWoId extends by reading,
 * appending and writing the whole array back.
 */
using CYVIVO.Domain;
using System.Collections.Generic;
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
    /// 维修率机型视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    
    public class RepairRate4ModelViewModel : ViewModel
    {
        //IntelliDataGenerator CommandRuleBegin
        //IntelliDataGenerator CommandRuleEnd
        /// <summary>
        /// 维修率视图模型
        /// </summary>
        [Label("维修率视图模型")]
        public static readonly IRefIdProperty RepairRateViewModelIdProperty = P<RepairRate4ModelViewModel>.RegisterRefId<double>(e => e.RepairRateViewModelId, ReferenceType.Strong);
        /// <summary>
        /// 维修率视图模型编号
        /// </summary>
        public Double RepairRateViewModelId
        {
        	// The id is registered with RegisterRefId<double>, read back through a Double cast and
        	// handed to SetRefId boxed as object, so both directions keep it as a double.
        	get{return (Double)GetRefId(RepairRateViewModelIdProperty);}
        	set{SetRefId(RepairRateViewModelIdProperty, (object)value);}
        }
        /// <summary>
        /// 维修率视图模型
        /// </summary>
        public static readonly RefEntityProperty<RepairRateViewModel> RepairRateViewModelProperty = P<RepairRate4ModelViewModel>.RegisterRef<RepairRateViewModel>(e => e.RepairRateViewModel, RepairRateViewModelIdProperty);
        /// <summary>
        /// 维修率视图模型
        /// </summary>
        public RepairRateViewModel RepairRateViewModel
        {
        	// RepairRateViewModelProperty is registered on top of RepairRateViewModelIdProperty,
        	// so this entity reference and RepairRateViewModelId describe one parent link rather
        	// than two unrelated values.
        	get{return  GetRefEntity<RepairRateViewModel>(RepairRateViewModelProperty);}
        	set{SetRefEntity(RepairRateViewModelProperty, value);}
        }
        /// <summary>
        /// 机型名称
        /// </summary>
        [Label("机型名称")]
        public static readonly Property<string> ModelNameProperty = P<RepairRate4ModelViewModel>.Register<string>(e => e.ModelName);
        /// <summary>
        /// 机型名称
        /// </summary>
        public string ModelName
        {
        	// ModelName and ProductModel are separate string properties, and nothing in this class
        	// copies one into the other.
        	get{return GetProperty<string>(ModelNameProperty);}
        	set{this.SetProperty(ModelNameProperty, value);}
        }
        /// <summary>
        /// 生产总数
        /// </summary>
        [Label("生产总数")]
        public static readonly Property<int> TotalProductionProperty = P<RepairRate4ModelViewModel>.Register<int>(e => e.TotalProduction);
        /// <summary>
        /// 生产总数
        /// </summary>
        public int TotalProduction
        {
        	get{return GetProperty<int>(TotalProductionProperty);}
        	set{this.SetProperty(TotalProductionProperty, value);}
        }
        /// <summary>
        /// 维修数（调试）
        /// </summary>
        [Label("维修数（调试）")]
        public static readonly Property<int> DebugRepairCountProperty = P<RepairRate4ModelViewModel>.Register<int>(e => e.DebugRepairCount);
        /// <summary>
        /// 维修数（调试）
        /// </summary>
        public int DebugRepairCount
        {
        	get{return GetProperty<int>(DebugRepairCountProperty);}
        	set{this.SetProperty(DebugRepairCountProperty, value);}
        }
        /// <summary>
        /// 总装调试（%）
        /// </summary>
        [Label("总装调试（%）")]
        public static readonly Property<double> FinalAssemblyDebugRateProperty = P<RepairRate4ModelViewModel>.Register<double>(e => e.FinalAssemblyDebugRate);
        /// <summary>
        /// 总装调试（%）
        /// </summary>
        public double FinalAssemblyDebugRate
        {
        	// The stage rates here are named FinalAssemblyDebugRate, StabilityTestRate and
        	// FinalAssemblyInspectionRate, while RepairRate4WorkOrderViewModel calls the same
        	// figures ...Percentage. Values copied between the two levels must therefore be mapped
        	// by hand, not by name.
        	get{return GetProperty<double>(FinalAssemblyDebugRateProperty);}
        	set{this.SetProperty(FinalAssemblyDebugRateProperty, value);}
        }
        /// <summary>
        /// 维修数（老化）
        /// </summary>
        [Label("维修数（老化）")]
        public static readonly Property<int> AgingRepairCountProperty = P<RepairRate4ModelViewModel>.Register<int>(e => e.AgingRepairCount);
        /// <summary>
        /// 维修数（老化）
        /// </summary>
        public int AgingRepairCount
        {
        	get{return GetProperty<int>(AgingRepairCountProperty);}
        	set{this.SetProperty(AgingRepairCountProperty, value);}
        }
        /// <summary>
        /// 总装稳定性测试（%）
        /// </summary>
        [Label("总装稳定性测试（%）")]
        public static readonly Property<double> StabilityTestRateProperty = P<RepairRate4ModelViewModel>.Register<double>(e => e.StabilityTestRate);
        /// <summary>
        /// 总装稳定性测试（%）
        /// </summary>
        public double StabilityTestRate
        {
        	get{return GetProperty<double>(StabilityTestRateProperty);}
        	set{this.SetProperty(StabilityTestRateProperty, value);}
        }
        /// <summary>
        /// 维修数（检测）
        /// </summary>
        [Label("维修数（检测）")]
        public static readonly Property<int> InspectionRepairCountProperty = P<RepairRate4ModelViewModel>.Register<int>(e => e.InspectionRepairCount);
        /// <summary>
        /// 维修数（检测）
        /// </summary>
        public int InspectionRepairCount
        {
        	get{return GetProperty<int>(InspectionRepairCountProperty);}
        	set{this.SetProperty(InspectionRepairCountProperty, value);}
        }
        /// <summary>
        /// 总装检测（%）
        /// </summary>
        [Label("总装检测（%）")]
        public static readonly Property<double> FinalAssemblyInspectionRateProperty = P<RepairRate4ModelViewModel>.Register<double>(e => e.FinalAssemblyInspectionRate);
        /// <summary>
        /// 总装检测（%）
        /// </summary>
        public double FinalAssemblyInspectionRate
        {
        	get{return GetProperty<double>(FinalAssemblyInspectionRateProperty);}
        	set{this.SetProperty(FinalAssemblyInspectionRateProperty, value);}
        }
        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelProperty = P<RepairRate4ModelViewModel>.Register<string>(e => e.ProductModel);
        /// <summary>
        /// 产品机型
        /// </summary>
        public string ProductModel
        {
        	get{return GetProperty<string>(ProductModelProperty);}
        	set{this.SetProperty(ProductModelProperty, value);}
        }
        /// <summary>
        /// 完工维修数
        /// </summary>
        [Label("完工维修数")]
        public static readonly Property<int> CompletionRepairCountProperty = P<RepairRate4ModelViewModel>.Register<int>(e => e.CompletionRepairCount);
        /// <summary>
        /// 完工维修数
        /// </summary>
        public int CompletionRepairCount
        {
        	// CompletionRepairCount and CompletionRepairRate carry the same names in the
        	// work-order row, so these two map across directly.
        	get{return GetProperty<int>(CompletionRepairCountProperty);}
        	set{this.SetProperty(CompletionRepairCountProperty, value);}
        }
        /// <summary>
        /// 完工维修率（%）
        /// </summary>
        [Label("完工维修率（%）")]
        public static readonly Property<double> CompletionRepairRateProperty = P<RepairRate4ModelViewModel>.Register<double>(e => e.CompletionRepairRate);
        /// <summary>
        /// 完工维修率（%）
        /// </summary>
        public double CompletionRepairRate
        {
        	get{return GetProperty<double>(CompletionRepairRateProperty);}
        	set{this.SetProperty(CompletionRepairRateProperty, value);}
        }
        /// <summary>
        /// 维修率机型工单模型列表
        /// </summary>
        [Label("维修率机型工单模型列表")]
        public static readonly ListProperty<EntityList<RepairRate4WorkOrderViewModel>> RepairRate4WorkOrderViewModelsProperty = P<RepairRate4ModelViewModel>.RegisterList<EntityList<RepairRate4WorkOrderViewModel>>(e => e.RepairRate4WorkOrderViewModels);
        /// <summary>
        /// 维修率机型工单模型列表
        /// </summary>
        public EntityList<RepairRate4WorkOrderViewModel> RepairRate4WorkOrderViewModels
        {
        	// There is no setter, so callers add or remove rows on the EntityList this getter
        	// returns instead of replacing it. Each child row's RepairRate4ModelViewModel
        	// reference refers to a model row of this type.
        	get { return GetLazyList(RepairRate4WorkOrderViewModelsProperty); }
        }
        /// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单Id")]
        public static readonly Property<double?> WorkOrderIdProperty = P<RepairRate4ModelViewModel>.Register<double?>(e => e.WorkOrderId);
        /// <summary>
        /// 工单Id
        /// </summary>
        public Double? WorkOrderId
        {
        	// WorkOrderId holds at most one id, while WoIdString holds a list. Nothing in this
        	// class keeps the two in step, so a reader must know which one the filler populated.
        	get{return GetProperty<Double?>(WorkOrderIdProperty);}
        	set{this.SetProperty(WorkOrderIdProperty, value);}
        }
        /// <summary>
        /// 工单ID字符串
        /// </summary>
        [Label("工单ID字符串")]
        public static readonly Property<string> WoIdStringProperty = P<RepairRate4ModelViewModel>.Register<string>(e => e.WoIdString);

        /// <summary>
        /// 工单ID字符串
        /// </summary>
        public string WoIdString
        {
            // This is raw JSON text that GetWoIds parses on every read, so it must hold a JSON
            // array of numbers. Appending through AddWoId keeps it in that form.
            get { return GetProperty(WoIdStringProperty); }
            set { SetProperty(WoIdStringProperty, value); }
        }

        /// <summary>
        /// 获取WoId列表
        /// </summary>
        public List<double> GetWoIds()
        {
            // Null and "" both mean no ids, and the method returns a new empty list without
            // calling the JSON parser.
            if (!string.IsNullOrEmpty(this.WoIdString))
            {
                // Each call parses afresh and returns a new list, so changes made to that list are
                // lost unless they are written back, as AddWoId does. For example, "[12.0,15.0]"
                // yields a list of 12 and 15, while text that is not a JSON array of numbers makes
                // JsonConvert throw.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<double>>(this.WoIdString);
            }
            else
                return new List<double>();

        }

        /// <summary>
        /// 新增WoId到列表
        /// </summary>
        public void AddWoId(double woId)
        {
            // Appending reads the whole list, adds one entry and serializes everything again, so
            // the cost grows with the list length. Duplicates are not checked: with "[12.0]"
            // stored, AddWoId(12) produces "[12.0,12.0]".
            var woIds = this.GetWoIds();
            woIds.Add(woId);
            // The setter replaces the stored text wholesale. Newtonsoft writes doubles with a
            // decimal part, so AddWoId(15) on a row with no ids stores "[15.0]".
            this.WoIdString = Newtonsoft.Json.JsonConvert.SerializeObject(woIds);
        }
			
	}
}
