using System;
using CYVIVO.Domain;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Common.Datas
{
    [Serializable]
    public class LocationExtViewData
    {

        /// <summary>
        /// One row per location from GetLocationExtViewDatas; the bool fields are non-nullable
        /// while the left-joined sources can be absent, so their values depend on how the query
        /// maps nulls.
        /// </summary>
        public double LocationId { get; set; }
        /// <summary>
        /// 容器形态
        /// </summary>
        public string Form { get; set; }
        /// <summary>
        /// 保税
        /// </summary>
        public bool IsBonded { get; set; }
        /// <summary>
        /// 长度上限
        /// </summary>
        public Decimal? Length { get; set; }

        /// <summary>
        /// 宽度上限
        /// </summary>
        public Decimal? Width { get; set; }

        /// <summary>
        /// 高度上限
        /// </summary>
        public Decimal? Height { get; set; }
        /// <summary>
        /// 湿度下限
        /// </summary>
        public decimal? HumidityLower { get; set; }

        /// <summary>
        /// 湿度上限
        /// </summary>
        public decimal? HumidityUpper { get; set; }

        /// <summary>
        /// 温度下限
        /// </summary>
        public decimal? TemperatureLower { get; set; }

        /// <summary>
        /// 温度上限
        /// </summary>
        public decimal? TemperatureUpper { get; set; }
        /// <summary>
        /// 是否特殊物料库位
        /// </summary>
        public bool IsSpecialItem { get; set; }
        /// <summary>
        /// ROHS级别值
        /// </summary>
        public string RoHsGradeValue { get; set; }

        /// <summary>
        /// 静电敏感级
        /// 机器打散使用,非国际静电敏感,国内的是否静电敏感,即：是否静电敏感库位
        /// </summary>
        public bool IsElecSenGrade { get; set; }

        /// <summary>
        /// 湿度敏感
        /// 机器打散使用,非国际湿度敏感,国内的是否湿度敏感,即：是否湿度敏感库位
        /// </summary>
        public bool IsHumSenGrade { get; set; }
        /// <summary>
        /// 是否允许混物料
        /// </summary>
        public bool IsBanMixed { get; set; }
        /// <summary>
        /// 是否单物料(是否单Item)
        /// </summary>
        public bool IsSingleSku { get; set; }

        /// <summary>
        /// 09码是否允许混PART NO
        /// </summary>
        public bool IsBanMixedBatch09 { get; set; }

        /// <summary>
        /// 10码是否允许混PART NO
        /// </summary>
        public bool IsBanMixedBatch10 { get; set; }

        /// <summary>
        /// 重量限额
        /// </summary>
        public Decimal? WeightLimit { get; set; }

        /// <summary>
        /// 体积限额
        /// </summary>
        public Decimal? VolumeLimit { get; set; }

        /// <summary>
        /// 最大箱数
        /// </summary>
        public int? BoxCountLimit { get; set; }

        /// <summary>
        /// 最大盘数
        /// </summary>
        public int? TrayCountLimit { get; set; }

        /// <summary>
        /// 数量限额
        /// </summary>
        public int? AmountLimit { get; set; }

        /// <summary>
        /// 上架作业
        /// </summary>
        public UpProcessType UpProcess { get; set; }
        /// <summary>
        /// 拣货作业
        /// </summary>
        public PickProcessType PickProcess { get; set; }

    }
}
