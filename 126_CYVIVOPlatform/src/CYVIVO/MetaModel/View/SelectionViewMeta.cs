/*
 * Describes how a lookup editor picks entities for a property. The description is stored on a
 * desktop property view under one fixed key: UseSelectionViewMeta writes it through the property's
 * ViewMeta, and GetSelectionViewMeta reads it back with that key. DataSourceProvider is excluded
 * from serialization, so a deserialized copy has it null.
 */
using System;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 属性的选择视图：从哪种实体中选、显示它的哪个属性、把它的哪个属性的值写入此属性
    /// （客户端的查找选择编辑器按它显示可选的实体）
    /// </summary>
    [Serializable]
    public class SelectionViewMeta
    {
        /// <summary>可选的实体类型</summary>
        public Type SelectionEntityType { get; set; }

        /// <summary>显示的属性</summary>
        public IManagedProperty DisplayMemberPath { get; set; }

        /// <summary>选中后写入此属性的值的属性（为空时为 Id）</summary>
        public IManagedProperty SelectedValuePath { get; set; }

        /// <summary>选一个还是多个（选择编辑器按它单选或多选）</summary>
        public EntitySelectionMode SelectionMode { get; set; }

        /// <summary>可选的实体的数据源（参数为当前实体、分页与查询文字），为空时取实体类型的全部实体</summary>
        [field: NonSerialized]
        public Func<CYVIVO.Domain.Entity, CYVIVO.PagingInfo, string, object> DataSourceProvider { get; set; }
    }

    /// <summary>
    /// 选择实体时选一个还是多个
    /// </summary>
    public enum EntitySelectionMode
    {
        /// <summary>
        /// Single is 0, so a new SelectionViewMeta defaults to single selection.
        /// </summary>
        Single,
        Multiple
    }

    /// <summary>
    /// 视图配置中为属性设置选择视图：View.Property(p =&gt; p.AlerterId).UseSelectionViewMeta(new SelectionViewMeta { ... })
    /// </summary>
    public static class SelectionViewMetaExtension
    {
        /// <summary>
        /// The setter and the getter must agree on this key; if it changes, values set under the
        /// old key are no longer found.
        /// </summary>
        internal const string Key = nameof(SelectionViewMeta);

        public static WPFEntityPropertyViewMeta<T> UseSelectionViewMeta<T>(this WPFEntityPropertyViewMeta<T> meta, SelectionViewMeta selection)
        {
            meta.ViewMeta.SetExtendedProperty(Key, selection);
            return meta;
        }

        /// <summary>属性的选择视图，没有时为空</summary>
        public static SelectionViewMeta GetSelectionViewMeta(this WPFEntityPropertyViewMeta meta)
            => meta.GetPropertyOrDefault<SelectionViewMeta>(Key);
    }
}
