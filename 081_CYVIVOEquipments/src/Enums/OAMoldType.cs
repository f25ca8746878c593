using CYVIVO.ObjectModel;


namespace CYVIVO.Equipments.Enums
{
    /// <summary>
    /// OA开模类型枚举
    /// </summary>
    public enum OAMoldType
    {
        /// <summary>
        /// OA开模流程确认
        /// </summary>
        [Label("OA开模流程确认")]
        OpenMoldBegin = 1,

        /// <summary>
        /// OA开模验收发起
        /// </summary>
        [Label("OA开模验收发起")]
        OpenMoldProcess = 2,

        /// <summary>
        /// OA开模验收审批
        /// </summary>
        [Label("OA开模验收审批")]
        OpenMoldEnd = 3,

        /// <summary>
        /// OA改模流程确认
        /// </summary>
        [Label("OA改模流程确认")]
        ModifyMoldBegin = 4,

        /// <summary>
        /// OA改模验收发起
        /// </summary>
        [Label("OA改模验收发起")]
        ModifyMoldProcess = 5,

        /// <summary>
        /// OA改模验收审批
        /// </summary>
        [Label("OA改模验收审批")]
        ModifyMoldEnd = 6,

        /// <summary>
        /// OA模具报废
        /// </summary>
        [Label("OA模具报废")]
        ScrapMold = 7,

        /// <summary>
        /// OA设备新建
        /// </summary>
        [Label("OA设备创建")]
        EquipCreate = 8,

        /// <summary>
        /// OA设备领用
        /// </summary>
        [Label("OA设备领用")]
        EquipIssue = 9,

        /// <summary>
        /// OA设备归还
        /// </summary>
        [Label("OA设备归还")]
        EquipReturn = 10,

        /// <summary>
        /// OA设备报废
        /// </summary>
        [Label("OA设备报废")]
        EquipScrap = 11,

        /// <summary>
        /// 移模
        /// </summary>
        [Label("移模")]
        MoveMold = 12,

        /// <summary>
        /// 移模回传
        /// </summary>
        [Label("移模回传")]
        MoveMoldApproved = 13,

        /// <summary>
        /// 资产变更
        /// </summary>
        [Label("资产变更")]
        EquipUse = 14,

        /// <summary>
        /// 设备验收下推
        /// </summary>
        [Label("设备验收下推")]
        EquipAcceptPush = 15,

        /// <summary>
        /// 设备验收保存
        /// </summary>
        [Label("设备验收保存")]
        EquipAcceptSave = 16,

        /// <summary>
        /// 设备验收提交
        /// </summary>
        [Label("设备验收提交")]
        EquipAcceptSubmit = 17,

        /// <summary>
        /// 设备验收审核
        /// </summary>
        [Label("设备验收审核")]
        EquipAcceptAudit = 18,

        /// <summary>
        /// 标准工时工价审批回传
        /// </summary>
        [Label("标准工时工价审批")]
        StandardPrdApprove = 19,

        /// <summary>
        /// 标准工时工艺审批回传
        /// </summary>
        [Label("标准工时工艺审批")]
        StandardSegApprove = 20,


        /// <summary>
        /// 程序文件操作
        /// </summary>
        [Label("程序文件操作")]
        OperationProgramfile = 21,

        /// <summary>
        /// 稿件文件操作
        /// </summary>
        [Label("稿件文件操作")]
        OperationManuscriptfile = 22,

        // OA单据名称（OA按单据回传，编号同上：1.新品开模申请 2.开模初检 3.开模验收 4.维修 5.改模 6.复模 7.模具报废 8.设备创建 9.换模 10.调机 11.设备报废）
        新品开模申请单 = OpenMoldBegin,
        新品开模初检单 = OpenMoldProcess,
        研发验收申请单 = OpenMoldEnd,
        量产开模维修单 = ModifyMoldBegin,
        量产开模改模单 = ModifyMoldProcess,
        量产开模复机单 = ModifyMoldEnd,
        量产开模报废单 = ScrapMold,
        设备创建单 = EquipCreate,
        量产开模换模单 = 9,
        量产开模调机单 = 10,
        设备报废单 = EquipScrap
    }
}
