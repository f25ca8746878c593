using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Core.Interfases.Datas
{
    /// <summary>
    /// SAP返回数据
    /// </summary>
    [Serializable]
    public class DETAILSItem
    {
        /// <summary>
        /// 结果(唯一标记)
        /// </summary>
        public string KEY { get; set; }

        /// <summary>
        /// SAP错误信息
        /// </summary>
        public string MSG { get; set; }

        /// <summary>
        /// 结果
        /// </summary>
        public string RES { get; set; }

        /// <summary>
        /// 行政命令单SFCS日期
        /// </summary>
        public string ZWMSDJ { get; set; }

        /// <summary>
        /// 行政命令单SFCS时间
        /// </summary>
        public string ZWMSDJHX { get; set; }

        /// <summary>
        /// 凭证编号
        /// </summary>
        public string MBLNR { get; set; }

        /// <summary>
        /// 项目明细
        /// </summary>
        public string ZEILE { get; set; }

        /// <summary>
        /// 冲销返回单号(调拨撤销、物料凭证撤销)
        /// </summary>
        public string NEWMBLNR { get; set; }
        /// <summary>
        /// These fields carry no description. JSON binding matches them by property name, so
        /// renaming any of them breaks deserialization of the SAP reply.
        /// </summary>
        public string MJAHR { get; set; }
        /// <summary>
        /// Kept as a string like the other document fields, so its value is passed through without
        /// conversion.
        /// </summary>
        public string NEWMJAHR { get; set; }
        /// <summary>
        /// Kept as a string so a value with leading zeros arrives unchanged.
        /// </summary>
        public string NEWZEILE { get; set; }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string WORKORDERNO { get; set; }

        /// <summary>
        /// 组件扣料编码
        /// </summary>
        public string CONFIGNO { get; set; }

        /// <summary>
        /// 组件扣料返回行号
        /// </summary>
        public string CONFIGROW { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string ITEMCODE { get; set; }

        /// <summary>
        /// 规格描述
        /// </summary>
        public string ITEMNAME { get; set; }

        /// <summary>
        /// 库存地点
        /// </summary>
        public string WAREHOUSE { get; set; }
        /// <summary>
        /// 批次
        /// </summary>
        public string CHARG { get; set; }

        /// <summary>
        /// 供应商ERP编码
        /// </summary>
        public string SUPPLYER { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CUSTOMER { get; set; }
        /// <summary>
        /// 销售订单号
        /// </summary>
        public string SONO { get; set; }
        /// <summary>
        /// 销售订单行号
        /// </summary>
        public decimal SOLINENO { get; set; }

        /// <summary>
        /// 可用库存(含在检库存)
        /// </summary>
        public decimal QTYINV { get; set; }

        /// <summary>
        /// 可用库存(不含在检库存)
        /// </summary>
        public decimal QTYINV1020 { get; set; }

        /// <summary>
        /// 待检库存
        /// </summary>
        public decimal QTYQC { get; set; }

        /// <summary>
        /// 其他库存
        /// </summary>
        public decimal QTYMID { get; set; }
        /// <summary>
        /// 冻结数量
        /// </summary>
        public decimal QTYFREEZE { get; set; }

        /// <summary>
        /// 投料单编号
        /// </summary>
        public string PRNO { get; set; }

        /// <summary>
        /// 投料单明细
        /// </summary>
        public int PRLINENO { get; set; }

        /// <summary>
        /// 投料单批准时间
        /// </summary>
        public string PRAPPLYDATE { get; set; }

        /// <summary>
        /// 投料单创建时间
        /// </summary>
        public string PRCDATE { get; set; }
        /// <summary>
        /// 工厂编码
        /// </summary>
        public string PLANT { get; set; }
        /// <summary>
        /// 申请人
        /// </summary>
        public string PRAPPLYBY { get; set; }
        /// <summary>
        /// 采购订单号
        /// </summary>
        public string PONO { get; set; }
        /// <summary>
        /// 订单行号
        /// </summary>
        public string POLINENO { get; set; }
        /// <summary>
        /// 订单创建时间
        /// </summary>
        public DateTime POCREATEDATE { get; set; }
        /// <summary>
        /// 订单行项目已删除否
        /// </summary>
        public string POLINEISDELETE { get; set; }
        /// <summary>
        /// 订单变更日期
        /// </summary>
        public string POLASTCDATE { get; set; }
        /// <summary>
        /// 订单行计划交货时间
        /// </summary>
        public DateTime POLINEJHDATE { get; set; }
        /// <summary>
        /// 订单行数量
        /// </summary>
        public decimal POLINEQTY { get; set; }
        /// <summary>
        /// 订单行单位
        /// </summary>
        public string POLINEMEINS { get; set; }
        /// <summary>
        /// 订单行收货数量
        /// </summary>
        public decimal POLINESHQTY { get; set; }
        /// <summary>
        /// 订单行在途数量
        /// </summary>
        public decimal POLINEZTQTY { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string MEINS { get; set; }

        /// <summary>
        /// 请求单据的ID
        /// </summary>
        public double SOURCEID { get; set; }

        /// <summary>
        /// 生产订单组件
        /// </summary>
        public string RSPOS { get; set; }

        /// <summary>
        /// MES组件行号
        /// </summary>
        public string RSPOS_MES { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string AUFNR { get; set; }

        /// <summary>
        /// 订单工序
        /// </summary>
        public string RUECK { get; set; }

        /// <summary>
        /// 订单工序组件行号
        /// </summary>
        public string RMZHL { get; set; }
        /// <summary>
        /// 项目编码
        /// </summary>
        public string PROJECTNO { get; set; }
    }
}
