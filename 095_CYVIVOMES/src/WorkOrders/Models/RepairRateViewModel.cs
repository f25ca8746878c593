/*
 * Holds one row of a production repair-rate view: product family identity, total output, repair
 * counts for debugging, aging, inspection and completion, the matching percentages, and a list of
 * per-model child rows. Each value lives in a static descriptor and is read and written through
 * GetProperty and SetProperty. No percentage is derived from the counts here; each holds whatever
 * the code filling the row assigns. A row can point at one work order through WorkOrderId and
 * WorkOrder. It also collects several work order IDs as a JSON array in WoIdString, which GetWoIds
 * parses and AddWoId extends.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.MES.WorkOrders.Models {
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(RepairRateViewModelCriteria))]
    [Label("生产维修率视图")]
    public class RepairRateViewModel : CYVIVO.Domain.ViewModel {

        #region ProductFamily

        /// <summary>
        /// ProductFamily is a standalone string next to the separate code, name and Id properties;
        /// each setter writes only its own descriptor, so setting one leaves the others unchanged.
        /// </summary>
        [Label("产品族")]
        public static readonly CYVIVO.Domain.Property<string> ProductFamilyProperty = P<RepairRateViewModel>.Register(e => e.ProductFamily);
        ///<summary>
        ///产品族
        ///</summary>
        public string ProductFamily {
            get {
                return GetProperty(ProductFamilyProperty);
            }
            set {
                SetProperty(ProductFamilyProperty, value);
            }
        }
        #endregion


        #region ProductFamilyCode
        /// <summary>
        /// 产品族编码
        /// </summary>
        [Label("产品族编码")]
        public static readonly CYVIVO.Domain.Property<string> ProductFamilyCodeProperty = P<RepairRateViewModel>.Register(e => e.ProductFamilyCode);
        /// <summary>
        /// 产品族编码
        /// </summary>
        public string ProductFamilyCode {
            get { return GetProperty(ProductFamilyCodeProperty); }
            set { SetProperty(ProductFamilyCodeProperty, value); }
        }
        #endregion ProductFamilyCode


        #region ProductFamilyName
        /// <summary>
        /// 产品族名称
        /// </summary>
        [Label("产品族名称")]
        public static readonly CYVIVO.Domain.Property<string> ProductFamilyNameProperty = P<RepairRateViewModel>.Register(e => e.ProductFamilyName);
        /// <summary>
        /// 产品族名称
        /// </summary>
        public string ProductFamilyName {
            get { return GetProperty(ProductFamilyNameProperty); }
            set { SetProperty(ProductFamilyNameProperty, value); }
        }
        #endregion ProductFamilyName


        #region TotalProduction

        /// <summary>
        /// Counts are ints while the percentages are doubles; no division happens in this class, so
        /// a TotalProduction of zero causes no error here.
        /// </summary>
        [Label("生产总数")]
        public static readonly CYVIVO.Domain.Property<int> TotalProductionProperty = P<RepairRateViewModel>.Register(e => e.TotalProduction);
        ///<summary>
        ///生产总数
        ///</summary>
        public int TotalProduction {
            get {
                return GetProperty(TotalProductionProperty);
            }
            set {
                SetProperty(TotalProductionProperty, value);
            }
        }
        #endregion


        #region DebugRepairCount

        [Label("维修数(调试)")]
        public static readonly CYVIVO.Domain.Property<int> DebugRepairCountProperty = P<RepairRateViewModel>.Register(e => e.DebugRepairCount);
        ///<summary>
        ///维修数(调试)
        ///</summary>
        public int DebugRepairCount {
            get {
                return GetProperty(DebugRepairCountProperty);
            }
            set {
                SetProperty(DebugRepairCountProperty, value);
            }
        }
        #endregion


        #region FinalAssemblyDebugPercentage

        /// <summary>
        /// The label marks this value as a percentage, and it is stored exactly as set; a caller
        /// filling 2 debug repairs out of 200 units in percent units would set 1, not 0.01.
        /// </summary>
        [Label("总装调试(%)")]
        public static readonly CYVIVO.Domain.Property<double> FinalAssemblyDebugPercentageProperty = P<RepairRateViewModel>.Register(e => e.FinalAssemblyDebugPercentage);
        ///<summary>
        ///总装调试(%)
        ///</summary>
        public double FinalAssemblyDebugPercentage {
            get {
                return GetProperty(FinalAssemblyDebugPercentageProperty);
            }
            set {
                SetProperty(FinalAssemblyDebugPercentageProperty, value);
            }
        }
        #endregion


        #region AgingRepairCount

        [Label("维修数(老化)")]
        public static readonly CYVIVO.Domain.Property<int> AgingRepairCountProperty = P<RepairRateViewModel>.Register(e => e.AgingRepairCount);
        ///<summary>
        ///维修数(老化)
        ///</summary>
        public int AgingRepairCount {
            get {
                return GetProperty(AgingRepairCountProperty);
            }
            set {
                SetProperty(AgingRepairCountProperty, value);
            }
        }
        #endregion


        #region FinalAssemblyStabilityTestPercentage

        [Label("总装稳定性测试(%)")]
        public static readonly CYVIVO.Domain.Property<double> FinalAssemblyStabilityTestPercentageProperty = P<RepairRateViewModel>.Register(e => e.FinalAssemblyStabilityTestPercentage);
        ///<summary>
        ///总装稳定性测试(%)
        ///</summary>
        public double FinalAssemblyStabilityTestPercentage {
            get {
                return GetProperty(FinalAssemblyStabilityTestPercentageProperty);
            }
            set {
                SetProperty(FinalAssemblyStabilityTestPercentageProperty, value);
            }
        }
        #endregion


        #region InspectionRepairCount

        [Label("维修数(检测)")]
        public static readonly CYVIVO.Domain.Property<int> InspectionRepairCountProperty = P<RepairRateViewModel>.Register(e => e.InspectionRepairCount);
        ///<summary>
        ///维修数(检测)
        ///</summary>
        public int InspectionRepairCount {
            get {
                return GetProperty(InspectionRepairCountProperty);
            }
            set {
                SetProperty(InspectionRepairCountProperty, value);
            }
        }
        #endregion


        #region FinalAssemblyInspectionPercentage

        [Label("总装检测(%)")]
        public static readonly CYVIVO.Domain.Property<double> FinalAssemblyInspectionPercentageProperty = P<RepairRateViewModel>.Register(e => e.FinalAssemblyInspectionPercentage);
        ///<summary>
        ///总装检测(%)
        ///</summary>
        public double FinalAssemblyInspectionPercentage {
            get {
                return GetProperty(FinalAssemblyInspectionPercentageProperty);
            }
            set {
                SetProperty(FinalAssemblyInspectionPercentageProperty, value);
            }
        }
        #endregion


        #region TotalRepairRatePercentage

        /// <summary>
        /// The total rate is a stored value like the stage percentages above; it is not summed or
        /// recomputed from them.
        /// </summary>
        [Label("总维修率(%)")]
        public static readonly CYVIVO.Domain.Property<double> TotalRepairRatePercentageProperty = P<RepairRateViewModel>.Register(e => e.TotalRepairRatePercentage);
        ///<summary>
        ///总维修率(%)
        ///</summary>
        public double TotalRepairRatePercentage {
            get {
                return GetProperty(TotalRepairRatePercentageProperty);
            }
            set {
                SetProperty(TotalRepairRatePercentageProperty, value);
            }
        }
        #endregion


        #region ProductFamilyId

        /// <summary>
        /// ProductFamilyId is a plain double, not registered with RegisterRefId like WorkOrderId,
        /// so it offers no navigation to a family entity.
        /// </summary>
        [Label("产品族Id")]
        public static readonly CYVIVO.Domain.Property<double> ProductFamilyIdProperty = P<RepairRateViewModel>.Register(e => e.ProductFamilyId);
        ///<summary>
        ///产品族Id
        ///</summary>
        public double ProductFamilyId {
            get {
                return GetProperty(ProductFamilyIdProperty);
            }
            set {
                SetProperty(ProductFamilyIdProperty, value);
            }
        }
        #endregion


        /// <summary>
        /// The per-model child rows are registered with RegisterList rather than Register, giving a
        /// list property instead of a scalar one.
        /// </summary>
        [Label("维修率机型视图模型")]
        public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<RepairRate4ModelViewModel>> RepairRate4ModelViewModelsProperty = P<RepairRateViewModel>.RegisterList(e => e.RepairRate4ModelViewModels);
        /// <summary>
        /// 维修率机型视图模型
        /// </summary>
        public CYVIVO.Domain.EntityList<RepairRate4ModelViewModel> RepairRate4ModelViewModels {
            // The property has no setter, so callers work with the list that GetLazyList returns
            // instead of assigning a new one.
            get {
                return GetLazyList<CYVIVO.Domain.EntityList<RepairRate4ModelViewModel>>(RepairRate4ModelViewModelsProperty);
            }
        }


        #region UdiModel

        [Label("机器型号")]
        public static readonly CYVIVO.Domain.Property<string> UdiModelProperty = P<RepairRateViewModel>.Register(e => e.UdiModel);
        ///<summary>
        ///机器型号
        ///</summary>
        public string UdiModel {
            get {
                return GetProperty(UdiModelProperty);
            }
            set {
                SetProperty(UdiModelProperty, value);
            }
        }
        #endregion


        /// <summary>
        /// 工单
        /// </summary>
        [Label("工单")]
        public static readonly CYVIVO.Domain.IRefIdProperty WorkOrderIdProperty = P<RepairRateViewModel>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Unidirectional);

        /// <summary>
        /// 工单
        /// </summary>
        public double? WorkOrderId {
            // Null means the row points at no work order; the cast expects the stored id to be a
            // double or null.
            get { return (double?)GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }
        /// <summary>
        /// 工单
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<WorkOrder> WorkOrderProperty =
                      P<RepairRateViewModel>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 工单
        /// </summary>
        public WorkOrder WorkOrder {
            // WorkOrderProperty is registered against WorkOrderIdProperty, so this entity and
            // WorkOrderId describe the same single reference.
            get { return GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }


        #region WoIdString

        /// <summary>
        /// WoIdString holds JSON array text such as "[12.5,7.5]" and is meant to be read and
        /// written through GetWoIds and AddWoId; assigning text that is not a JSON number array
        /// makes JsonConvert throw on the next parse.
        /// </summary>
        [Label("工单ID字符串")]
        public static readonly CYVIVO.Domain.Property<string> WoIdStringProperty = P<RepairRateViewModel>.Register(e => e.WoIdString);
        ///<summary>
        ///工单ID字符串
        ///</summary>
        public string WoIdString {
            get {
                return GetProperty(WoIdStringProperty);
            }
            set {
                SetProperty(WoIdStringProperty, value);
            }
        }
        #endregion


        #region CompletionRepairCount

        [Label("完工维修数")]
        public static readonly CYVIVO.Domain.Property<int> CompletionRepairCountProperty = P<RepairRateViewModel>.Register(e => e.CompletionRepairCount);
        ///<summary>
        ///完工维修数
        ///</summary>
        public int CompletionRepairCount {
            get {
                return GetProperty(CompletionRepairCountProperty);
            }
            set {
                SetProperty(CompletionRepairCountProperty, value);
            }
        }
        #endregion


        #region CompletionRepairRate

        /// <summary>
        /// Like the other rates, the completion rate is stored as given and is not computed from
        /// CompletionRepairCount and TotalProduction.
        /// </summary>
        [Label("完工维修率（%）")]
        public static readonly CYVIVO.Domain.Property<double> CompletionRepairRateProperty = P<RepairRateViewModel>.Register(e => e.CompletionRepairRate);
        ///<summary>
        ///完工维修率（%）
        ///</summary>
        public double CompletionRepairRate {
            get {
                return GetProperty(CompletionRepairRateProperty);
            }
            set {
                SetProperty(CompletionRepairRateProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Each call builds a fresh list: a null or empty WoIdString gives a new empty list, and
        /// otherwise the JSON text is deserialized. Changing the returned list does not change
        /// WoIdString, so use AddWoId or assign WoIdString to keep a change.
        /// </summary>
        public List<double> GetWoIds() {
            if (!string.IsNullOrEmpty(WoIdString)) {
                return JsonConvert.DeserializeObject<List<double>>(WoIdString);
            }
            return new List<double>();
        }

        /// <summary>
        /// Works as read, append, write back: it parses the current array, adds the ID at the end
        /// and stores the whole array again. Duplicates are kept and call order is preserved. For
        /// example, from a null WoIdString, AddWoId(12.5) gives "[12.5]", AddWoId(7.5) then gives
        /// "[12.5,7.5]", and AddWoId(12.5) again gives "[12.5,7.5,12.5]".
        /// </summary>
        public void AddWoId(double woId) {
            var woIdsList = GetWoIds();
            woIdsList.Add(woId);
            // Assigning through the property setter replaces the earlier array text entirely, so
            // the list read on the line above must already hold every earlier ID.
            WoIdString = JsonConvert.SerializeObject(woIdsList);
        }
    }
}
