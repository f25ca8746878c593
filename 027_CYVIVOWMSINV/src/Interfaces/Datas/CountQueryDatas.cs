using System.Collections.Generic;
using CYVIVO.WMS.INV.Count;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 待盘点单据（任务组）查询的条件
    /// </summary>
    public class GetTaskGroupQueryData
    {
        /// <summary>查询关键字</summary>
        public string Keyword { get; set; }
        /// <summary>日期</summary>
        public string QueryDate { get; set; }
        /// <summary>仓库Id</summary>
        public double WarehouseId { get; set; }
        /// <summary>有效的任务组Id</summary>
        public List<string> EffectTaskGroupIds { get; set; } = new List<string>();
        /// <summary>盘点单号</summary>
        public string BillNo { get; set; }
        /// <summary>不扫描时间的盘点明细Id</summary>
        public List<double> UnSecondDtls { get; set; } = new List<double>();
    }

    /// <summary>
    /// 盘点单明细查询的条件与分页
    /// </summary>
    public class KeywordData
    {
        /// <summary>查询条件</summary>
        public CountDetailKeyword Keyword { get; set; } = new CountDetailKeyword();
        /// <summary>页号</summary>
        public int Index { get; set; } = 1;
        /// <summary>每页条数</summary>
        public int Size { get; set; } = 20;
    }

    /// <summary>
    /// 盘点单明细的查询条件
    /// </summary>
    public class CountDetailKeyword
    {
        /// <summary>盘点细度</summary>
        public CountDimension CountDimension { get; set; }
        /// <summary>库位编码或名称</summary>
        public string LocationCode { get; set; }
        /// <summary>LPN</summary>
        public string LpnCode { get; set; }
        /// <summary>货主编码</summary>
        public string StorerCode { get; set; }
        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }
        /// <summary>物料编码或名称</summary>
        public string ItemCode { get; set; }
        /// <summary>库存状态</summary>
        public int? OnhandState { get; set; }
        /// <summary>批次号</summary>
        public string LotCode { get; set; }
        /// <summary>库区编码或名称</summary>
        public string AreaCode { get; set; }
    }
}
