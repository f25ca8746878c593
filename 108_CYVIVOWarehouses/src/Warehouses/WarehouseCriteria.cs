/*
 * Holds the optional filter values for a warehouse search: code, name, category, library type,
 * frozen flag and state. Each value is a managed property registered through
 * P<WarehouseCriteria>.Register, and each accessor reads and writes through that registered field.
 * The values therefore live in the criteria's property store rather than in plain fields.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 仓库查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("仓库查询条件")]
    public class WarehouseCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<WarehouseCriteria>.Register(e => e.Code);
        /// <summary>
        /// The registration lambda e =&gt; e.Code ties CodeProperty to this accessor. Renaming one
        /// without the other would break the link.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<WarehouseCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 仓库类别
        /// </summary>
        [Label("仓库类别")]
        public static readonly Property<string> CategoryProperty = P<WarehouseCriteria>.Register(e => e.Category);
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
            set { SetProperty(CategoryProperty, value); }
        }

        /// <summary>
        /// 库类型
        /// </summary>
        [Label("库类型")]
        public static readonly Property<LibraryType?> LibraryTypeProperty = P<WarehouseCriteria>.Register(e => e.LibraryType);
        /// <summary>
        /// Nullable, so a search can leave library type unset instead of forcing a default value.
        /// </summary>
        public LibraryType? LibraryType
        {
            get { return GetProperty(LibraryTypeProperty); }
            set { SetProperty(LibraryTypeProperty, value); }
        }

        /// <summary>
        /// 是否冻结
        /// </summary>
        [Label("是否冻结")]
        public static readonly Property<bool?> IsFrozenProperty = P<WarehouseCriteria>.Register(e => e.IsFrozen);
        /// <summary>
        /// Nullable as well: null means the frozen flag was not given, as distinct from an explicit
        /// true or false.
        /// </summary>
        public bool? IsFrozen
        {
            get { return GetProperty(IsFrozenProperty); }
            set { SetProperty(IsFrozenProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State?> StateProperty = P<WarehouseCriteria>.Register(e => e.State);
        /// <summary>
        /// Nullable, so leaving State unset is a different value from choosing any specific state.
        /// </summary>
        public State? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

    }
}
