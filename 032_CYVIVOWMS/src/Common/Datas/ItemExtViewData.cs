/*
 * Serializable data carriers for item settings: serial-number and batch flags with a SerialModel,
 * sensitivity grades, storage humidity and temperature ranges, and the item code, lot code and
 * extension property name read from a label. Most flags are nullable, so an unset value can be
 * told apart from false.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Common.Datas
{
    [Serializable]
    public class ItemExtViewData
    {
        public Double ItemId { get; set; }
        public bool? IsSerialNumber { get; set; }
        public SerialModel SerialModel { get; set; }

        public string RoHsGradeValue { get; set; }
        public bool? IsElecSenGrade { get; set; }
        public bool? IsHumSenGrade { get; set; }

        public decimal? StorageHumStart { get; set; }
        public decimal? StorageHumEnd { get; set; }
        public decimal? StorageTempStart { get; set; }
        public decimal? StorageTempEnd { get; set; }
        public bool? IsAloneDeposit { get; set; }
    }
    [Serializable]
    public class ItemStockSerialData
    {
        public Double ItemId { get; set; }
        public bool? IsSerialNumber { get; set; }
        public SerialModel SerialModel { get; set; }
        public bool? IsBatch { get; set; }
    }
    /// <summary>
    /// Unlike ItemStockSerialData, its flags are non-nullable, so an absent value reads as false,
    /// and it has no Serializable attribute.
    /// </summary>
    public class ItemStockDataApi
    {
        public bool IsBatch { get; set; }
        public bool IsSerialNumber { get; set; }
        public bool IsLocation { get; set; }
        public Double ItemId { get; set; }
    }
    [Serializable]
    public class LabelToItemData
    {
        public string ItemCode { get; set; }
        public string LotCode { get; set; }
        public string ItemExtPropName { get; set; }
    }
}
