using System;
using System.Collections.Generic;
using CYVIVO.Core.Enums;

namespace CYVIVO.Equipments.EquipAccounts.ApiModels
{
    #region OAAPI模型

    /// <summary>
    /// 模具类型
    /// </summary>
    [Serializable]
    public class EquipModelQueryInput:EdoQueryInput
    {
        /// <summary>
        /// 类型编码
        /// </summary>
        public string TypeCode { get; set; }
    }

    /// <summary>
    /// 设备模具模型
    /// </summary>
    [Serializable]
    public class EquipAccountQueryInput : EdoQueryInput
    {
        /// <summary>
        /// 状态(0-有效 1-作废)
        /// </summary>
        public string state { get; set; }
        /// <summary>
        /// 资产编码(多个资产编码以逗号分割)
        /// </summary>
        public string Codes { get; set; }
    }

    /// <summary>
    /// 设备模具输出参数
    /// </summary>
    [Serializable]
    public class EdoQueryOutput
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 公司模型
    /// </summary>
    [Serializable]
    public class EnterpriseOutput:EdoQueryOutput
    {
        /// <summary>
        /// 组织层级名称
        /// </summary>
        public string LevelName { get; set; }
    }

    /// <summary>
    /// 设备模具类型
    /// </summary>
    [Serializable]
    public class EquipTypeOutput:EdoQueryOutput
    {
        /// <summary>
        /// 分类名称
        /// </summary>
        public string CategoryName { get; set; }
    }


    /// <summary>
    /// 设备模具输出参数
    /// </summary>
    [Serializable]
    public class EquipAccountOutputConvert:EdoQueryOutput
    {
        /// <summary>
        /// 状态(0-有效 1-作废)
        /// </summary>
        public AccountState State { get; set; }

        /// <summary>
        /// 使用状态(0-未使用 1-可用 2-无效)
        /// </summary>
        public AccountUseState UseState { get; set; }


    }
    /// <summary>
    /// 设备模具输出参数
    /// </summary>
    [Serializable]
    public class EquipAccountOutput:EdoQueryOutput
    {
        /// <summary>
        /// 状态(0-有效 1-作废)
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 使用状态(0-未使用 1-可用 2-无效)
        /// </summary>
        public string UseState { get; set; }
    }

    /// <summary>
    /// 设备模具详细信息
    /// </summary>
    [Serializable]
    public class OneEquipOutput:EquipAccountOutput
    {

        /// <summary>
        /// 模具类型
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        ///  模具型号
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// 管理部门
        /// </summary>
        public string ManageDepartmentName { get; set; }

        /// <summary>
        /// 使用部门
        /// </summary>
        public string UseDepartmentName { get; set; }

        /// <summary>
        /// 使用人
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 成型周期
        /// </summary>
        public string ProductMoldingCycle { get; set; }

        /// <summary>
        ///   产品克重
        /// </summary>
        public string ProductWeight { get; set; }


        /// <summary>
        ///  水口重量
        /// </summary>
        public string WaterGap { get; set; }

        /// <summary>
        /// 穴数
        /// </summary>
        public string MoldCavity { get; set; }

        #region 预留字段
        /// <summary>
        /// 请领单号
        /// </summary>
        public string Field1 { get; set; }

        /// <summary>
        /// 领用人工号
        /// </summary>
        public string Field2 { get; set; }

        /// <summary>
        /// 领用人姓名
        /// </summary>
        public string Field3 { get; set; }

        /// <summary>
        /// 领用人电话
        /// </summary>
        public string Field4 { get; set; }

        /// <summary>
        /// 领用人邮箱
        /// </summary>
        public string Field5 { get; set; }

        /// <summary>
        /// 领用人银行账号
        /// </summary>
        public string Field6 { get; set; }
        #endregion
    }


    /// <summary>
    /// Reply object for the approval system's callbacks. Only these four members are marked
    /// DataMember, so a data-contract serializer writes exactly these. Context starts as an empty
    /// HybridDictionary and is never null unless a caller sets it so; it holds output values keyed
    /// by name. data_back is typed object, so whatever is put there is serialized with its runtime
    /// type, and a receiver cannot know its shape from this class alone. Success and Message
    /// default to false and null until set, so a reply built and sent without setting them reads as
    /// a failure with no message. Renaming any member changes the wire name, because no DataMember
    /// names are given explicitly.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class MoldApiResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool Success { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Message { get; set; }

        /// <summary>
        /// 回传值
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public object data_back { get; set; }

        /// <summary>
        /// 出参字典
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Specialized.HybridDictionary Context { get; set; } = new System.Collections.Specialized.HybridDictionary();
    }

    /// <summary>
    /// OA接口返回参数
    /// </summary>
    [Serializable]
    public class MoldApiBack
    {
        /// <summary>
        /// OA单据编号
        /// </summary>
        public string OaBillNo { get; set; }

        /// <summary>
        /// OA单据行号
        /// </summary>
        public string OaBillLine { get; set; }

        /// <summary>
        /// 设备模具编码
        /// </summary>
        public string Code { get; set; }
    }


    /// <summary>
    /// 设备模具输入
    /// </summary>
    [Serializable]
    public class MoldInput
    {

        /// <summary>
        /// 类型
        /// </summary>
        public string TypeCode { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string ModelCode { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 用途描述
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 别名
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// 设备序列号
        /// </summary>
        public string OriginalSerialNumber { get; set; }

        /// <summary>
        /// 管理部门
        /// </summary>
        public string ManageDepartmentCode { get; set; }

        /// <summary>
        /// 级别
        /// </summary>
        public string EquipmentGrading { get; set; }

        /// <summary>
        /// 模具额定寿命
        /// </summary>
        public string MoldRatedLife { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        
        /// <summary>
        /// 模具存放位置(内部Internal/外部External)
        /// </summary>
        public string MoldPosition { get; set; }

        /// <summary>
        /// 模具供应商代码
        /// </summary>
        public string MoldSupplierCode { get; set; }

        /// <summary>
        /// 制造厂
        /// </summary>
        public string FactoryCode { get; set; }

        /// <summary>
        /// 使用部门
        /// </summary>
        public string UseDepartmentCode { get; set; }

        /// <summary>
        /// 使用人
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 车间
        /// </summary>
        public string WorkShopName { get; set; }

        /// <summary>
        /// 资源
        /// </summary>
        public string ResourceName { get; set; }

        /// <summary>
        /// 安装位置
        /// </summary>
        public string InstallationLocation { get; set; }

        /// <summary>
        /// 有效期
        /// </summary>
        public string UsefulLife { get; set; }

        /// <summary>
        /// 保期
        /// </summary>
        public string WarrantyPeriod { get; set; }

        /// <summary>
        /// 所属权
        /// </summary>
        public string Proprietorship { get; set; }

        /// <summary>
        /// 采购单位
        /// </summary>
        public string PurchaseUnit { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// 采购单号
        /// </summary>
        public string PurchaseOrderNo { get; set; }

        /// <summary>
        /// 生产商
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// 入账日期
        /// </summary>
        public string EnterDate { get; set; }

        #region 模具特有属性

        /// <summary>
        /// 穴数
        /// </summary>
        public string MoldCavity { get; set; }

        /// <summary>
        /// 模具可造成型机最小吨位
        /// </summary>
        public string MinTonnage { get; set; }

        /// <summary>
        /// 成型周期(秒)
        /// </summary>
        public string ProductMoldingCycle { get; set; }

        /// <summary>
        /// 成品克重
        /// </summary>
        public string ProductWeight { get; set; }

        /// <summary>
        /// 水口重量
        /// </summary>
        public string WaterGap { get; set; }

        /// <summary>
        /// 设备原值，系统中默认为0
        /// </summary>
        public string MoldAmount { get; set; }
    
        /// <summary>
        /// 自增原值
        /// </summary>
        public string MoldModifyAmount { get; set; }

        /// <summary>
        /// 本年新增原值
        /// </summary>
        public string MoldRepairAmount { get; set; }


        #endregion


        #region 预留字段

        /// <summary>
        /// 请领单号
        /// </summary>
        public string Field1 { get; set; }

        /// <summary>
        /// 领用人工号
        /// </summary>
        public string Field2 { get; set; }

        /// <summary>
        /// 领用人姓名
        /// </summary>
        public string Field3 { get; set; }

        /// <summary>
        /// 领用人电话
        /// </summary>
        public string Field4 { get; set; }

        /// <summary>
        /// 领用人邮箱
        /// </summary>
        public string Field5 { get; set; }

        /// <summary>
        /// 领用人银行账号
        /// </summary>
        public string Field6 { get; set; }

        #endregion
    }
    /// <summary>
    /// OA模具数据
    /// </summary>
    [Serializable]
    public class MoldInputData
    {
        /// <summary>
        /// 设备模具数据
        /// </summary>
        public List<MoldInput> data { get; set; } = new List<MoldInput>();
    }

    #endregion
}
