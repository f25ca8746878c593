using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.Domain;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory;
using CYVIVO.EventMessages;
using CYVIVO.CSM;
using CYVIVO.Inventory.Task;
namespace CYVIVO.WMS.Receipt.Models
{
    /// <summary>
    /// ASN单创建参数
    /// </summary>
    public class AsnCreateData
    {
        /// <summary>
        /// 来源
        /// </summary>
        public AsnSource AsnSource { get; set; }

        /// <summary>
        /// 事业部Id
        /// </summary>
        public double EnterpriseId { get; set; }

        /// <summary>
        /// 事务Id
        /// </summary>
        public double TransactionId { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// ASN回退数量
        /// </summary>
        public decimal RetrunQty { get; set; } = 0;

        /// <summary>
        /// Receiving location for the ASN; left unset it stays 0.
        /// </summary>
        public double LocationId { get; set; }

        /// <summary>
        /// Item the ASN is created for; left unset it stays 0.
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// ASN单号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 单号的来源
        /// </summary>
        public SourceType SnSource { get; set; }


        /// <summary>
        /// Optional work code passed with the create request; a null value is passed on as it is.
        /// </summary>
        public string WorkCode { get; set; }


        /// <summary>
        /// Lot code passed with the create request; it may be null.
        /// </summary>
        public string lotCode { get; set; }

        /// <summary>
        /// 物料生效版本属性值
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料版本属性值名称
        /// </summary>
        public string ItemExtPropName { get; set; }
    }

    /// <summary>
    /// 创建ASN单参数类
    /// </summary>
    public class CreateAsnDataParam
    {
        /// <summary>
        /// ASN number for the ASN being created.
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 事业部Id
        /// </summary>
        public double EnterpriseId { get; set; }

        /// <summary>
        /// 事务Id
        /// </summary>
        public double TransactionId { get; set; }

        /// <summary>
        /// 仓库Id   
        /// </summary>
        public double WarehouseId { get; set; }


        /// <summary>
        /// ASN明细集合
        /// </summary>
        public List<AsnDtlDataParam> AsnDtlParamList { get; set; } = new List<AsnDtlDataParam>();

        /// <summary>
        /// Asn序列号集合
        /// </summary>
        public List<AsnSnDataParam> AsnSnParamList { get; set; } = new List<AsnSnDataParam>();
    }

    /// <summary>
    /// ASN单明细数据参数
    /// </summary>
    public class AsnDtlDataParam
    {
        /// <summary>
        /// Id of the source line this detail comes from, which serial entries refer back to through
        /// SourceDetailId.
        /// </summary>
        public double SourceId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料生效版本属性值
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料版本属性值名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// Asn收货库存所属库位Id
        /// 库位已启用则可以不赋值
        /// </summary>
        public double LocationId { get; set; }

        /// <summary>
        /// Asn收货库存所属包装号
        /// 如果包装号类型不是系统生成或包装号已启用则可不赋值
        /// </summary>
        public string Lpn { get; set; }


        /// <summary>
        /// 源头批次属性Id
        /// </summary>
        public string SourceLotCode { get; set; }

        /// <summary>
        /// Asn收货库存数量
        /// </summary>
        public decimal Qty { get; set; }
    }
    /// <summary>
    /// One serial number line of an ASN, tied to a detail through SourceDetailId.
    /// </summary>
    public class AsnSnDataParam
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Asn明细Id
        /// </summary>
        public double SourceDetailId { get; set; }
    }

    /// <summary>
    /// Asn单收货上架参数
    /// </summary>
    public class AsnGroundingData
    {
        /// <summary>
        /// 订单类型
        /// </summary>
        public int OrderType { get; set; }

        /// <summary>
        /// 事务Id
        /// </summary>
        public double TransactionId { get; set; }

        /// <summary>
        /// 仓库Id   
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// Lot number supplied for the receipt; it may be left null.
        /// </summary>
        public string GenerateLotNo { get; set; }

        /// <summary>
        /// Detail lines to receive and shelve; the list starts empty rather than null, so callers
        /// can add to it straight away.
        /// </summary>
        public List<AsnGroundingDtlData> DtlDatas { get; set; } = new List<AsnGroundingDtlData>();
    }

    /// <summary>
    /// Asn单收货上架明细参数
    /// </summary>
    public class AsnGroundingDtlData
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// Asn收货库存所属库位Id
        /// 库位已启用则可以不赋值
        /// </summary>
        public double LocationId { get; set; }

        /// <summary>
        /// Asn收货库存数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// Asn收货库存所属包装号
        /// 如果包装号类型不是系统生成或包装号已启用则可不赋值
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 收容器序列号Id
        /// 收容器规则是序列号则不能为空
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 源头批次属性Id
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 物料生效版本属性值
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料版本属性值名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch { get; set; }
    }
    
}
