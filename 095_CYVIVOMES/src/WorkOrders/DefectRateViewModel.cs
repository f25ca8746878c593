/*
 * Models one row of the production defect-rate report for an item and batch, and is queried
 * through the DefectRateViewModelCriteria type named in its attribute. The row holds a Normal
 * reference to an Item, the item's code, name and spec, the total and current inventory, and the
 * operation, incoming and total defect figures, each rate kept as a decimal and a display string.
 * Two child lists hold the per-work-order operation and incoming rows, which point back here
 * through their Parent id. Two JSON strings store the work order ids behind the operation and
 * incoming figures, and callers grow them through AddWoId and AddIncomingWoId, each of which
 * reads, appends and writes the whole string back.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 生产不良率视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(DefectRateViewModelCriteria))]
    [Label("生产不良率视图")]
    public class DefectRateViewModel : ViewModel
    {
        #region 属性

        #region 物料Id

          /// <summary>
          /// 物料Id属性 
          /// </summary>
          [Label("物料")]
         public static readonly IRefIdProperty ItemIdProperty = P<DefectRateViewModel>.RegisterRefId<double>(e => e.ItemId, referenceType: ReferenceType.Normal);

          /// <summary>
          /// 物料 
          /// </summary>
          public double ItemId
          {
              // The item id was registered as double with ReferenceType.Normal, unlike the Parent
              // links on the child rows, so it is unboxed here.
              get { return (double)GetRefId(ItemIdProperty); }
              // Setting the id changes which Item the Item property below resolves to, because
              // both properties share the same registered link.
              set { SetRefId(ItemIdProperty, value); }
          }

          #endregion

          #region 物料

          /// <summary>
          /// Item属性 
          /// </summary>
          public static readonly RefEntityProperty<Item> ItemProperty = P<DefectRateViewModel>.RegisterRef<Item>(e => e.Item, ItemIdProperty);

          /// <summary>
          /// 物料 
          /// </summary>
          public Item Item
          {
              // The Item is resolved through ItemProperty, which is bound to ItemIdProperty.
              get { return GetRefEntity<Item>(ItemProperty); }
              set { this.SetRefEntity(ItemProperty, value); }
          }
          #endregion

        #region 物料编码

        /// <summary>
        /// ItemCode属性 
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DefectRateViewModel>.Register<string>(e => e.ItemCode);

        /// <summary>
        /// 物料编码 
        /// </summary>
        public string ItemCode
        {
            // ItemCode, ItemName and Specification are stored as their own values, and nothing
            // here copies them from Item.
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        #endregion

        #region 物料名称

        /// <summary>
        /// ItemName属性 
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DefectRateViewModel>.Register<string>(e => e.ItemName);

        /// <summary>
        /// 物料名称 
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }

        #endregion

        #region 规格型号

        /// <summary>
        /// Specification属性 
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationProperty = P<DefectRateViewModel>.Register<string>(e => e.Specification);

        /// <summary>
        /// 规格型号 
        /// </summary>
        public string Specification
        {
            get { return GetProperty(SpecificationProperty); }
            set { this.SetProperty(SpecificationProperty, value); }
        }

        #endregion

        #region 生产批次

        /// <summary>
        /// ProductionBatch属性 
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductionBatchProperty = P<DefectRateViewModel>.Register<string>(e => e.ProductionBatch);

        /// <summary>
        /// 生产批次 
        /// </summary>
        public string ProductionBatch
        {
            // The batch is kept as text beside the item, with no check in this class.
            get { return GetProperty(ProductionBatchProperty); }
            set { this.SetProperty(ProductionBatchProperty, value); }
        }

        #endregion

        #region 累计库存数

        /// <summary>
        /// TotalInventory属性 
        /// </summary>
        [Label("累计库存数")]
        public static readonly Property<decimal> TotalInventoryProperty = P<DefectRateViewModel>.Register<decimal>(e => e.TotalInventory);

        /// <summary>
        /// 累计库存数 
        /// </summary>
        public decimal TotalInventory
        {
            // Total inventory is a stored decimal, and this class does not compare it with
            // CurrentInventory.
            get { return GetProperty(TotalInventoryProperty); }
            set { this.SetProperty(TotalInventoryProperty, value); }
        }

        #endregion

        #region 现有库存数

        /// <summary>
        /// CurrentInventory属性 
        /// </summary>
        [Label("现有库存数")]
        public static readonly Property<decimal> CurrentInventoryProperty = P<DefectRateViewModel>.Register<decimal>(e => e.CurrentInventory);

        /// <summary>
        /// 现有库存数 
        /// </summary>
        public decimal CurrentInventory
        {
            // Current inventory is stored on its own, and no value in this type is derived from
            // it.
            get { return GetProperty(CurrentInventoryProperty); }
            set { this.SetProperty(CurrentInventoryProperty, value); }
        }

        #endregion

        #region 作业不良数

        /// <summary>
        /// OperationDefectCount属性 
        /// </summary>
        [Label("作业不良数")]
        public static readonly Property<decimal> OperationDefectCountProperty = P<DefectRateViewModel>.Register<decimal>(e => e.OperationDefectCount);

        /// <summary>
        /// 作业不良数 
        /// </summary>
        public decimal OperationDefectCount
        {
            // The operation defect count is a stored decimal and is not summed from the child rows
            // by this class.
            get { return GetProperty(OperationDefectCountProperty); }
            set { this.SetProperty(OperationDefectCountProperty, value); }
        }

        #endregion

        #region 作业不良率(%)

        /// <summary>
        /// OperationDefectRate属性 
        /// </summary>
        [Label("作业不良率(%)")]
        public static readonly Property<decimal> OperationDefectRateProperty = P<DefectRateViewModel>.Register<decimal>(e => e.OperationDefectRate);

        /// <summary>
        /// 作业不良率(%) 
        /// </summary>
        public decimal OperationDefectRate
        {
            // The rate is labelled as a percentage and only stored here, so it has to be set by
            // the code that builds the row.
            get { return GetProperty(OperationDefectRateProperty); }
            set { this.SetProperty(OperationDefectRateProperty, value); }
        }
        #endregion

        #region 作业不良率(%)

        /// <summary>
        /// OperationDefectRateStr属性 
        /// </summary>
        [Label("作业不良率(%)")]
        public static readonly Property<string> OperationDefectRateStrProperty = P<DefectRateViewModel>.Register<string>(e => e.OperationDefectRateStr);

        /// <summary>
        /// 作业不良率(%)显示内容
        /// </summary>
        public string OperationDefectRateStr
        {
            // The display string is filled in separately from OperationDefectRate, and they only
            // agree if the caller sets both.
            get { return GetProperty(OperationDefectRateStrProperty); }
            set { this.SetProperty(OperationDefectRateStrProperty, value); }
        }

        #endregion

        #region 来料不良数

        /// <summary>
        /// IncomingDefectCount属性 
        /// </summary>
        [Label("来料不良数")]
        public static readonly Property<decimal> IncomingDefectCountProperty = P<DefectRateViewModel>.Register<decimal>(e => e.IncomingDefectCount);

        /// <summary>
        /// 来料不良数 
        /// </summary>
        public decimal IncomingDefectCount
        {
            get { return GetProperty(IncomingDefectCountProperty); }
            set { this.SetProperty(IncomingDefectCountProperty, value); }
        }

        #endregion

        #region 来料不良率(%)

        /// <summary>
        /// IncomingDefectRate属性 
        /// </summary>
        [Label("来料不良率(%)")]
        public static readonly Property<decimal> IncomingDefectRateProperty = P<DefectRateViewModel>.Register<decimal>(e => e.IncomingDefectRate);

        /// <summary>
        /// 来料不良率(%) 
        /// </summary>
        public decimal IncomingDefectRate
        {
            // The incoming rate is a stored decimal, and nothing computes it from
            // IncomingDefectCount.
            get { return GetProperty(IncomingDefectRateProperty); }
            set { this.SetProperty(IncomingDefectRateProperty, value); }
        }
        #endregion

        #region 来料不良率(%)

        /// <summary>
        /// IncomingDefectRateStr属性 
        /// </summary>
        [Label("来料不良率(%)")]
        public static readonly Property<string> IncomingDefectRateStrProperty = P<DefectRateViewModel>.Register<string>(e => e.IncomingDefectRateStr);

        /// <summary>
        /// 来料不良率(%)显示内容
        /// </summary>
        public string IncomingDefectRateStr
        {
            // The display form of the incoming rate is set separately from the decimal above.
            get { return GetProperty(IncomingDefectRateStrProperty); }
            set { this.SetProperty(IncomingDefectRateStrProperty, value); }
        }

        #endregion

        #region 总不良率(%)

        /// <summary>
        /// TotalDefectRate属性 
        /// </summary>
        [Label("总不良率(%)")]
        public static readonly Property<decimal> TotalDefectRateProperty = P<DefectRateViewModel>.Register<decimal>(e => e.TotalDefectRate);

        /// <summary>
        /// 总不良率(%) 
        /// </summary>
        public decimal TotalDefectRate
        {
            // The total rate is stored as given, and it is not added up from the operation and
            // incoming rates in this class.
            get { return GetProperty(TotalDefectRateProperty); }
            set { this.SetProperty(TotalDefectRateProperty, value); }
        }

        #endregion

        #region 总不良率(%)

        /// <summary>
        /// TotalDefectRateStr属性 
        /// </summary>
        [Label("总不良率(%)")]
        public static readonly Property<string> TotalDefectRateStrProperty = P<DefectRateViewModel>.Register<string>(e => e.TotalDefectRateStr);

        /// <summary>
        /// 总不良率(%)显示内容
        /// </summary>
        public string TotalDefectRateStr
        {
            // This is the text version of TotalDefectRate, kept in step only by whoever sets both.
            get { return GetProperty(TotalDefectRateStrProperty); }
            set { this.SetProperty(TotalDefectRateStrProperty, value); }
        }

        #endregion

        #region 作业不良列表

        /// <summary>
        /// DefectRateOperateViewModels属性 
        /// </summary>
        [Label("作业不良列表")]
        public static readonly ListProperty<EntityList<DefectRateOperateViewModel>> DefectRateOperateViewModelsProperty = P<DefectRateViewModel>.RegisterList<EntityList<DefectRateOperateViewModel>>(e => e.DefectRateOperateViewModels);

        /// <summary>
        /// DefectRateOperateViewModels 
        /// </summary>
        public EntityList<DefectRateOperateViewModel> DefectRateOperateViewModels
        {
            // The property has no setter, so callers fill or clear the returned EntityList rather
            // than replacing it.
            get { return GetLazyList<EntityList<DefectRateOperateViewModel>>(DefectRateOperateViewModelsProperty); }
        }
        #endregion

        #region 来料不良列表
        /// <summary>
        /// DefectRateInComingViewModels属性 
        /// </summary>
        [Label("来料不良列表")]
        public static readonly ListProperty<EntityList<DefectRateInComingViewModel>> DefectRateInComingViewModelsProperty = P<DefectRateViewModel>.RegisterList<EntityList<DefectRateInComingViewModel>>(e => e.DefectRateInComingViewModels);

        /// <summary>
        /// DefectRateInComingViewModels 
        /// </summary>
        public EntityList<DefectRateInComingViewModel> DefectRateInComingViewModels
        {
            // The incoming-defect rows come from GetLazyList on their own registered list
            // property, and like the operation list this property can't be reassigned.
            get { return GetLazyList<EntityList<DefectRateInComingViewModel>>(DefectRateInComingViewModelsProperty); }
        }
        #endregion

        #region 工单Id字符串

        /// <summary>
        /// 工单Id字符串
        /// </summary>
        [Label("工单ID字符串")]
        public static readonly Property<string> WoIdStringProperty = P<DefectRateViewModel>.Register<string>(e => e.WoIdString);

        /// <summary>
        ///  工单Id字符串
        /// </summary>
        public string WoIdString
        {
            // The value holds a JSON array of doubles, and GetWoIds and AddWoId read and write it.
            get { return GetProperty(WoIdStringProperty); }
            set { this.SetProperty(WoIdStringProperty, value); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取woIds
        /// </summary>
        /// <returns></returns>
        public List<double> GetWoIds()
        {
            // A null or empty string means no ids yet, so it is never passed to the JSON parser.
            if (!string.IsNullOrEmpty(WoIdString))
            {
                // Each call parses a new list, so changing the returned list leaves WoIdString
                // alone until it is serialized back. Text that is not a JSON array of numbers
                // makes Json.NET throw.
                return JsonConvert.DeserializeObject<List<double>>(WoIdString);
            }
            else
            {
                // A new empty list is returned each time, so callers can add to it without
                // touching the stored string.
                return new List<double>();
            }
        }

        /// <summary>
        /// 增加工单Id
        /// </summary>
        /// <param name="woIds"></param>
        public void AddWoId(List<double> woIds)
        {
            // The current ids are loaded first so the new ones are appended, not written over the
            // old ones.
            var ids = GetWoIds();
            // AddRange keeps the order and any duplicates. For example, an existing [1, 2] plus
            // [2, 3] gives [1, 2, 2, 3]. A null argument throws here, before the stored string is
            // changed.
            ids.AddRange(woIds);
            // The whole list is written back as JSON. For example, Json.NET writes the doubles 1,
            // 2 and 3 as "[1.0,2.0,3.0]", which GetWoIds reads back as the same values.
            this.WoIdString = JsonConvert.SerializeObject(ids);
        }

        #endregion


        #region 来料工单Id字符串

        /// <summary>
        /// 来料工单Id字符串
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> IncomingWoIdStringProperty = P<DefectRateViewModel>.Register<string>(e => e.IncomingWoIdString);

        /// <summary>
        ///  来料工单Id字符串
        /// </summary>
        public string IncomingWoIdString
        {
            // This string works like WoIdString but lists the incoming work order ids, and it is
            // read and written by GetIncomingWoIds and AddIncomingWoId.
            get { return GetProperty(IncomingWoIdStringProperty); }
            set { this.SetProperty(IncomingWoIdStringProperty, value); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取来料woIds
        /// </summary>
        /// <returns></returns>
        public List<double> GetIncomingWoIds()
        {
            // A null or empty value is read as no incoming ids rather than being parsed.
            if (!string.IsNullOrEmpty(IncomingWoIdString))
            {
                // A fresh list is parsed from the JSON each time, so edits to it only stick after
                // AddIncomingWoId or a direct assignment writes them back.
                return JsonConvert.DeserializeObject<List<double>>(IncomingWoIdString);
            }
            else
            {
                // Callers always get a list they can change, even before any incoming id has been
                // stored.
                return new List<double>();
            }
        }

        /// <summary>
        /// 增加来料工单Id
        /// </summary>
        /// <param name="woIds"></param>
        public void AddIncomingWoId(List<double> woIds)
        {
            // Reading the stored ids first makes this an append, so ids added earlier are kept.
            var ids = GetIncomingWoIds();
            // Ids are added in the order given, and repeats are not removed. For example, [5] plus
            // [5, 6] becomes [5, 5, 6].
            ids.AddRange(woIds);
            // The merged list replaces IncomingWoIdString in full, so the operation-side
            // WoIdString is never touched.
            this.IncomingWoIdString = JsonConvert.SerializeObject(ids);
        }

        #endregion
        #endregion
    }
}
