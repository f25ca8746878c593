/*
 * Defines the andon base-data entity, a root entity with a code and a required name, the name also
 * serving as its display member. Both values are kept in managed properties registered with
 * P<AndonBase>.Register, not in fields.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.ZENNOTIA.BaseData.Andons
{
    /// <summary>
    /// 安灯基础数据（异常类别）
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("安灯基础数据")]
    [DisplayMember(nameof(AndonName))]
    public class AndonBase : DataEntity
    {
        /// <summary>
        /// 安灯编码
        /// </summary>
        [Label("安灯编码")]
        public static readonly Property<string> AndonCodeProperty = P<AndonBase>.Register(e => e.AndonCode);
        /// <summary>
        /// Getter and setter go through AndonCodeProperty, so the value lives in the entity's
        /// property store rather than a backing field.
        /// </summary>
        public string AndonCode
        {
            get { return GetProperty(AndonCodeProperty); }
            set { SetProperty(AndonCodeProperty, value); }
        }

        /// <summary>
        /// 安灯名称
        /// </summary>
        [Label("安灯名称"), Required]
        public static readonly Property<string> AndonNameProperty = P<AndonBase>.Register(e => e.AndonName);
        /// <summary>
        /// Carries the Required mark from its registered property and is the value shown wherever
        /// the entity is displayed.
        /// </summary>
        public string AndonName
        {
            get { return GetProperty(AndonNameProperty); }
            set { SetProperty(AndonNameProperty, value); }
        }
    }
}
