/*
 * Holds one defect record for a process step: the step, the material item, the defective batch,
 * the quantity, a description and a failure reason. It is a root entity built on ViewModel, and
 * each field is a registered managed property. References are stored as an id property paired with
 * an entity property, and the get/set accessors of each pair go through the framework's reference
 * helpers.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MES.FailProcess;
using CYVIVO.MES.FailProcess.ViewModels;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.ProcessEquipParams
{
    /// <summary>
    /// 不良记录视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("不良记录视图")]
    public class ProcessEquipParamFailViewModel : ViewModel
    {
        #region 属性定义
        
        ///<summary>属性名</summary>
        [Label("属性名")]
        public static readonly IRefIdProperty ProcessStepIdProperty = P<ProcessEquipParamFailViewModel>.RegisterRefId<Double>(e => e.ProcessStepId, ReferenceType.Strong);
        
        /// <summary>
        /// Registered as Strong, unlike the item and batch references, linking each defect record
        /// to a ProcessEquipParamViewModel step.
        /// </summary>
        public static readonly RefEntityProperty<ProcessEquipParamViewModel> ProcessStepProperty = P<ProcessEquipParamFailViewModel>.RegisterRef<ProcessEquipParamViewModel>(e => e.ProcessStep, ProcessStepIdProperty);
        
        /// <summary>
        /// Non-nullable, unlike the other two reference ids here, so every record is expected to
        /// carry a step.
        /// </summary>
        public Double ProcessStepId
        {
            get { return (Double)GetRefId(ProcessStepIdProperty); }
            set { SetRefId(ProcessStepIdProperty, value); }
        }
        
        public ProcessEquipParamViewModel ProcessStep
        {
            get { return GetRefEntity<ProcessEquipParamViewModel>(ProcessStepProperty); }
            set { SetRefEntity(ProcessStepProperty, value); }
        }

        ///<summary>物料编码</summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProcessEquipParamFailViewModel>.RegisterRefId<Double>(e => e.ItemId);
        
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProcessEquipParamFailViewModel>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        
        /// <summary>
        /// Nullable, so a defect record can exist without a material item; the cast turns the
        /// stored id into Double?.
        /// </summary>
        public Double? ItemId
        {
            get { return (Double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        ///<summary>不良批次</summary>
        [Label("不良批次")]
        public static readonly IRefIdProperty ProductBatchIdProperty = P<ProcessEquipParamFailViewModel>.RegisterRefId<Double>(e => e.ProductBatchId);
        
        /// <summary>
        /// Points at FailProcessProductBatchViewModel from the failure-process area, not at a batch
        /// entity, so loading ProductBatch yields that view's row.
        /// </summary>
        public static readonly RefEntityProperty<FailProcessProductBatchViewModel> ProductBatchProperty = P<ProcessEquipParamFailViewModel>.RegisterRef<FailProcessProductBatchViewModel>(e => e.ProductBatch, ProductBatchIdProperty);
        
        public Double? ProductBatchId
        {
            get { return (Double?)GetRefId(ProductBatchIdProperty); }
            set { SetRefId(ProductBatchIdProperty, value); }
        }
        
        public FailProcessProductBatchViewModel ProductBatch
        {
            get { return GetRefEntity<FailProcessProductBatchViewModel>(ProductBatchProperty); }
            set { SetRefEntity(ProductBatchProperty, value); }
        }

        ///<summary>不良数量</summary>
        [Label("不良数量")]
        public static readonly Property<Int32?> PoorQtyProperty = P<ProcessEquipParamFailViewModel>.Register(e => e.PoorQty);

        /// <summary>
        /// 不良数量
        /// </summary>
        public Int32? PoorQty
        {
            // Nullable with no range check in this class, so zero, negative and missing quantities
            // are all stored as given.
            get { return GetProperty(PoorQtyProperty); }
            set { SetProperty(PoorQtyProperty, value); }
        }
        
        ///<summary>不良描述</summary>
        [Label("不良描述")]
        public static readonly Property<String> PoorDescProperty = P<ProcessEquipParamFailViewModel>.Register(e => e.PoorDesc);

        /// <summary>
        /// 不良描述
        /// </summary>
        public String PoorDesc
        {
            // Free text with no length or content rule in this class.
            get { return GetProperty(PoorDescProperty); }
            set { SetProperty(PoorDescProperty, value); }
        }
        
        ///<summary>不合格原因</summary>
        [Label("不合格原因")]
        public static readonly Property<FailReasonType?> FailReasonProperty = P<ProcessEquipParamFailViewModel>.Register(e => e.FailReason);

        /// <summary>
        /// 不合格原因
        /// </summary>
        public FailReasonType? FailReason
        {
            // Nullable enum, so a record can hold no reason at all as well as any FailReasonType
            // value.
            get { return GetProperty(FailReasonProperty); }
            set { SetProperty(FailReasonProperty, value); }
        }

        #endregion
    }
}
