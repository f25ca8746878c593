using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams
{
    /// <summary>
    /// 出库申请单创建参数上传
    /// </summary>
    public class OutStockApplyCreateParam
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public string FID { get; set; } = "0";

        /// <summary>
        /// 库存组织Id
        /// </summary>
        public Number FStockOrgId { get; set; }

        /// <summary>
        /// 领料人工号
        /// </summary>
        public StaffNumber F_evtatro_llry { get; set; }

        /// <summary>
        /// 领料部门Id
        /// </summary>
        public Number FDeptId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public Number FBillTypeID { get; set; } = new Number(){ FNumber = "CKSQ01_SYS"};
        
        /// <summary>
        /// 业务类型
        /// </summary>
        public Number F_evtatro_ywlx { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string FDate { get; set; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>
        /// 发料人工号
        /// </summary>
        public StaffNumber F_evtatro_flr { get; set; }

        /// <summary>
        /// 出库类型(固定0)
        /// </summary>
        public string FBizType { get; set; } = "0";

        /// <summary>
        /// 申请类型
        /// </summary>
        public Number FApplyType { get; set; }

        /// <summary>
        /// 单据体
        /// </summary>
        public List<OutStockApplyCreateDtlParam> FEntity { get; set; }
        
        /// <summary>
        /// 课题
        /// </summary>
        public Number F_evtatro_YFXM01 { get; set; }
        
        /// <summary>
        /// 试车产品名称
        /// </summary>
        public Number F_evtatro_skcpmc { get; set; }
        
        /// <summary>
        /// 产次编号
        /// </summary>
        public Number F_evtatro_ccbh { get; set; }
    }
    
    /// <summary>
    /// 出库申请单创建单据体参数上传
    /// </summary>
    public class OutStockApplyCreateDtlParam
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public Number FMaterialId { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public Number FUnitID { get; set; }

        /// <summary>
        /// 申请数量
        /// </summary>
        public decimal FQty { get; set; } 

        /// <summary>
        /// 基本单位Id
        /// </summary>
        public Number FBaseUnitId { get; set; }

        /// <summary>
        /// 领料库存组织Id
        /// </summary>
        public Number FStockOrgIdEntry { get; set; }

        /// <summary>
        /// 基本实发辅助数量(物料基本单位到批次基本单位用)
        /// </summary>
        public float FExtAuxUnitQty { get; set; } 

        /// <summary>
        /// 仓库Id
        /// </summary>
        public Number FStockId { get; set; }

        /// <summary>
        /// 库存状态类型(KCZT01_SYS)
        /// </summary>
        public string FOwnerTypeId { get; set; }

        /// <summary>
        /// 库存状态 ({Number: '!531'  可用}
        /// </summary>
        public Number FOwnerId { get; set; }
    }
    
    /// <summary>
    /// 出库申请单提交实体
    /// </summary>
    public class OutStockApplySubmitParam: SubmitParam
    {

    }
    
    /// <summary>
    /// 出库申请单审核实体
    /// </summary>
    public class OutStockApplyAuditParam: AuditParam
    {

    }
}
