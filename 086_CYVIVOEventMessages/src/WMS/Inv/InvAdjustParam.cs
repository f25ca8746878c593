using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// One adjustment request for a single warehouse and storage location, tied to one
    /// cut-difference handling bill. Each LabelList entry adjusts one label.
    /// </summary>
    [Serializable]
    public class InvAdjustParam
    {
        /// <summary>
        /// 仓库id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 库位id
        /// </summary>
        public double StorageLocationId { get; set; }

        /// <summary>
        /// 切割差异处理单id
        /// </summary>
        public double LabelSplitId { get; set; }


        /// <summary>
        /// 调整条码
        /// </summary>
        public List<InvAdjustParamDtl> LabelList { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

    }


    /// <summary>
    /// Old and new values travel in pairs: StorerCode to NewStorerCode, OnhandState to
    /// NewOnhandState, ProjectNo to NewProjectNo. Qty is the difference adjusted, not the new
    /// total.
    /// </summary>
    [Serializable]
    public class InvAdjustParamDtl
    {
        /// <summary>
        /// 物料id
        /// </summary>
        public double ItemId { get; set; }



        /// <summary>
        /// 条码表
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 项目代码
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 项目后缀
        /// </summary>
        public string NewProjectNo { get; set; }

        /// <summary>
        /// 任务代码
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// lot
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 调整了的差异数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 原本的货主
        /// </summary>
        public string StorerCode { get; set; }
        /// <summary>
        /// 新增货主
        /// </summary>
        public string NewStorerCode { get; set; }

        /// <summary>
        /// 库存现状
        /// </summary>
        public int  OnhandState { get; set; }

        /// <summary>
        /// 新的库存现状
        /// </summary>
        public int NewOnhandState { get; set; }
    }
}
