using System;

namespace CYVIVO.APS.SubResources.ViewModel
{
    /// <summary>
    /// 模仁关系实体类
    /// </summary>
    [Serializable]
    public class MouldBarRelation
    {
        /// <summary>
        /// 模仁ID
        /// </summary>
        public double MouldId { get; set; }

        /// <summary>
        /// 条码Id
        /// </summary>
        public double MouldBarId { get; set; }
    }

    /// <summary>
    /// 模仁条码
    /// </summary>
    [Serializable]
    public class MouldBarCodeViewModel
    {
        /// <summary>
        /// 模仁条码Id
        /// </summary>
        public double MouldBarId { get; set; }

        /// <summary>
        /// 模仁条码
        /// </summary>
        public string MouldBarCode { get; set; }
    }

    /// <summary>
    /// 模具主料实体类
    /// </summary>
    [Serializable]
    public class MouldMainItemInfo
    {
        /// <summary>
        /// Standard time per unit in seconds, as in MouldViewModel.Sam.
        /// </summary>
        public decimal Sam { get; set; }

        public double ItemId { get; set; }

        public double MouldId { get; set; }
    }

    /// <summary>
    /// 模具主资源对应关系实体类
    /// </summary>
    [Serializable]
    public class MouldResourceViewModel
    {
        /// <summary>
        /// Priority of this resource for the mould within a process type.
        /// </summary>
        public int Priority { get; set; }

        public double WipResourceId { get; set; }

        public double MouldId { get; set; }

        public double ProcessTechTypeId { get; set; }
    }
}
