/*
 * Carries item master data. ItemInfoData holds the item's identity, units, type and ERP string
 * fields. It nests one ItemStockDataInfo with shelf-life, batch and serial settings, plus a list
 * of ItemIOLimitInfo rows with per-warehouse inbound and outbound limits. The nested objects point
 * back to the item through their own ItemId and ItemCode, which nothing here checks against the
 * parent's Id and Code. None of the three classes is marked Serializable.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using System;
using System.Collections.Generic;

namespace CYVIVO.ZalreFen.Datas
{
    public class ItemInfoData
    {
        public double Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public State State { get; set; }

        public decimal? MinPackingQty { get; set; }

        public ItemType Type { get; set; }

        public ConsumeMode ConsumeMode { get; set; }

        public ItemSourceType? ItemSourceType { get; set; }

        public CYVIVO.Common.SourceType SourceType { get; set; }


        public ItemLabelType ItemLabelType { get; set; }

        public double? UnitId { get; set; }

        public string UnitCode { get; set; }

        public string UnitName { get; set; }

        public string SpecificationModel { get; set; }

        public string EnglishDescription { get; set; }

        public string ShortDescription { get; set; }

        public AbcType? ABCCategory { get; set; }

        /// <summary>
        /// Precision is nullable; null means no precision was supplied, and this class applies no
        /// default.
        /// </summary>
        public int? Precision { get; set; }

        public bool IsVirtualPart { get; set; }

        public bool EnableExtendProperty { get; set; }

        /// <summary>
        /// The FEvtatro and F-prefixed fields are string values passed through from the ERP system
        /// as they stand.
        /// </summary>
        public string FEvtatroKcdj { get; set; }

        public string FEvtatroZczh1 { get; set; }     
        
        public string FEvtatroYxqx { get; set; }

        public string FCheckIncoming { get; set; }

        public string FFinishReceiptOverRate { get; set; }
        public double? ItemErpWarehouseId { get; set; }
        public string ItemErpWarehouseCode { get; set; }

        public string ItemModel { get; set; }

        public string Remark { get; set; }

        public DateTime UpdateDate { get; set; }

        /// <summary>
        /// Neither ItemStockDataInfo nor ItemIOLimitInfoList is created by the class, so both are
        /// null on a new object and must be checked before use.
        /// </summary>
        public  ItemStockDataInfo ItemStockDataInfo { get; set; }

        public List<ItemIOLimitInfo> ItemIOLimitInfoList { get; set; }

    }

    public class ItemStockDataInfo
    {
        public double Id { get; set; }

        public decimal? ShelfLife { get; set; }

        public decimal? EarlyWarnPeriod { get; set; }

        public decimal? MinPartition { get; set; }

        /// <summary>
        /// IsElecSenGrade, IsHumSenGrade, IsSerialNumber, IsBatch, IsOverdue and IsFailureEarlyWarn
        /// are nullable bools, each with a null state besides true and false.
        /// </summary>
        public bool? IsElecSenGrade { get; set; }

        public string RoHsGradeValue { get; set; }

        public bool? IsHumSenGrade { get; set; }

        public bool? IsSerialNumber { get; set; }

        /// <summary>
        /// SerialModel and ShelfLifeUnit are raw ints with no enum or range attached here, and both
        /// default to 0.
        /// </summary>
        public int SerialModel { get; set; }

        public bool? IsBatch { get; set; }

        public bool? IsOverdue { get; set; }

        public bool? IsFailureEarlyWarn { get; set; }

        public decimal? MaxStockAge { get; set; }

        public decimal? SluggishStockAge1 { get; set; }

        public decimal? SluggishStockAge2 { get; set; }

        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public double? ItemBatchProgramId { get; set; }

        public string ItemBatchProgramCode { get; set; }

        public string SerialModelExt { get; set; }

        public double? ItemRecheckProgramId { get; set; }

        public string ItemRecheckProgramCode { get; set; }

        public decimal? OutShelfLife { get; set; }

        public int ShelfLifeUnit { get; set; }
    }

    public class ItemIOLimitInfo
    {
        public double Id { get; set; }

        public double ItemId { get; set; }

        public string ItemCode { get; set; }

        public double WarehouseId { get; set; }

        public string WarehouseCode { get; set; }

        /// <summary>
        /// Each limit is a nullable decimal, so a missing multiple or maximum stays null rather
        /// than reading as 0.
        /// </summary>
        public decimal? InUpLimitMultiple { get; set; }

        public decimal? MaxInUpLimit { get; set; }

        public decimal? OutUpLimitMultiple { get; set; }

        public decimal? MaxOutUpLimit { get; set; }

        /// <summary>
        /// OrderType and ReplenishBasis are raw ints with no enum or range attached in this class.
        /// </summary>
        public int OrderType { get; set; }

        public int ReplenishBasis { get; set; }

    }
}
