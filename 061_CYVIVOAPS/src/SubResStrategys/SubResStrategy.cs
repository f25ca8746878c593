/*
 * Root entity for a sub-resource strategy: a coded, named record that owns a list of
 * SubResStrategyDtl children, each pairing a sub-resource type and a sub-resource with a priority.
 * Code and Name are each required, non-duplicate and capped at 80 characters. Searches go through
 * SubResStrategyCriteria, and Code is the display member.
 */
using System;

using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using RequiredAttribute = CYVIVO.Domain.RequiredAttribute;
using MaxLengthAttribute = CYVIVO.Domain.MaxLengthAttribute;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 副资源策略实体对象
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SubResStrategyCriteria))]
    [Label("副资源策略")]
    [DisplayMember("Code")]
    public class SubResStrategy : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty =
            P<SubResStrategy>.Register(e => e.Code);
        /// <summary>
        /// 取得或设置编码
        /// </summary>
        public string Code
        {
            // Values live in the managed property store, so reads and writes go through
            // GetProperty and SetProperty rather than a backing field.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("名称")]
        public static readonly Property<string> NameProperty =
            P<SubResStrategy>.Register(e => e.Name);
        /// <summary>
        /// 取得或设置名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(2000)]
        [Label("备注")]
        public static readonly Property<string> RemarkProperty =
            P<SubResStrategy>.Register(e => e.Remark);
        /// <summary>
        /// 取得或设置备注
        /// </summary>
        public string Remark
        {
            // Remark is optional. The attribute caps it at 2000 characters, while the table
            // configuration gives its column a length of 4000.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 副资源策略明细
        /// </summary>
        public static readonly ListProperty<EntityList<SubResStrategyDtl>> SubResStrategyDtlListProperty = P<SubResStrategy>.RegisterList<EntityList<SubResStrategyDtl>>(e => e.SubResStrategyDtlList);
        /// <summary>
        /// 取得副资源策略明细
        /// </summary>
        public EntityList<SubResStrategyDtl> SubResStrategyDtlList
        {
            // Loaded lazily from the children linked by SubResStrategyId. The property has no
            // setter, so details are added to or removed from this list rather than replaced.
            get { return GetLazyList(SubResStrategyDtlListProperty); }
        }
    }
}
