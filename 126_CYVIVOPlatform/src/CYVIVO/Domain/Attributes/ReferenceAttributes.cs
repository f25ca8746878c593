using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 引用属性的说明：是否必填、是否跳过数据校验（仅作元数据；引用本身由托管属性注册）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class ReferenceAttribute : Attribute
    {
        /// <summary>是否必填</summary>
        public bool Required { get; set; }

        /// <summary>是否跳过数据校验</summary>
        public bool DataValidateIgnore { get; set; }
    }

    /// <summary>
    /// 关联的保存方式：是否级联保存、是否弱关联（仅作元数据）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class AssociationAttribute : Attribute
    {
        /// <summary>是否随主体级联保存</summary>
        public bool SaveCascade { get; set; }

        /// <summary>是否弱关联</summary>
        public bool WeakLink { get; set; }
    }
}
