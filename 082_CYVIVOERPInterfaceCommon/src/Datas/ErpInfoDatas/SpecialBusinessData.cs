using System;
using CYVIVO.ERPInterface.Common.Datas;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// 特殊业务
    /// </summary>
    public class SpecialBusinessData:ErpInfoData
    {

        /// <summary>
        /// 接受工厂-DWERKS
        /// </summary>
        public string DWERKS { get; set; }
        /// <summary>
        /// 库存业务编码
        /// </summary>
        public string TransactionCode { get; set; }

        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode { get; set; }
        /// <summary>
        /// sap凭证编码
        /// </summary>
        public string SapVoucher { get; set; }


        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }


        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 批次编码
        /// </summary>
        public string LotCode { get; set; }


        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 出货工厂
        /// </summary>
        public string ShippingFactory { get; set; }
        /// <summary>
        /// 出货仓库
        /// </summary>
        public string ShippingWarehouse { get; set; }
        /// <summary>
        /// 是否特殊
        /// </summary>
        public string IsSpecial { get; set; }

        /// <summary>
        /// OA单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// OA行号
        /// </summary>
        public string OrderLineNo { get; set; }

        /// <summary>
        /// 生产工厂
        /// </summary>
        public string ProduceFactory { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProduceDate { get; set; }
        /// <summary>
        /// 发送主色谱
        /// </summary>
        public string GrassCmb { get; set; }
        /// <summary>
        /// 发送辅助检验员
        /// </summary>
        public string GrassInspect { get; set; }
        /// <summary>
        /// 发送机台
        /// </summary>
        public string GrassJitai { get; set; }
        /// <summary>
        /// 发送人
        /// </summary>
        public string GrassResb1 { get; set; }

        /// <summary>
        /// 接受 生产日期
        /// </summary>
        public DateTime? BanthDate { get; set; }
        /// <summary>
        /// 接受 接收主色谱
        /// </summary>
        public string BanthBh1 { get; set; }
        /// <summary>
        /// 接受 接收辅助检验员
        /// </summary>
        public string BanthBh2xm { get; set; }
        /// <summary>
        /// 接受 接收机台
        /// </summary>
        public string BanthJh { get; set; }
        /// <summary>
        /// 接受 接收组
        /// </summary>
        public string BanthJj { get; set; }
        /// <summary>
        /// 接受 入库员
        /// </summary>
        public string BanthJc { get; set; }
        /// <summary>
        /// 接受 接收人
        /// </summary>
        public string BanthFk { get; set; }
        /// <summary>
        /// 接受 确认打印人员
        /// </summary>
        public string BanthJhqz { get; set; }
        /// <summary>
        /// 接受 组长确认
        /// </summary>
        public string BanthJbz { get; set; }

        /// <summary>
        /// 单件标签码
        /// </summary>
        public string PackingLableNo { get; set; }
        /// <summary>
        /// 真空包标签码
        /// </summary>
        public string Zyjdlbs { get; set; }

        /// <summary>
        /// 寄样销售订单号
        /// </summary>
        public string VbelnIm { get; set; }
        /// <summary>
        /// 寄样销售订单行项目号
        /// </summary>
        public string VbelpIm { get; set; }
        /// <summary>
        /// 领样采购订单号
        /// </summary>
        public string Ebeln { get; set; }
        /// <summary>
        /// 领样采购订单行项目号
        /// </summary>
        public string Ebelp { get; set; }
        /// <summary>
        /// 目的地
        /// </summary>
        public string ShipperCode { get; set; }

        /// <summary>
        /// 过账库存组织
        /// </summary>
        public string PostingInvOrg { get; set; }
        /// <summary>
        /// 过账日期
        /// </summary>
        public DateTime? PostingDate { get; set; }
        
    }

}
