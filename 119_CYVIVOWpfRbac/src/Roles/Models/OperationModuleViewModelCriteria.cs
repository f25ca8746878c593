/*
 * Query criteria for OperationModuleViewModel with a single Name filter. The filter is registered
 * as a managed property, and the class is marked serializable.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.Rbac.Roles.Models
{
    /// <summary>
    /// 模块操作树的查询条件：按名称
    /// </summary>
    [Label("模块操作查询")]
    [Serializable]
    public class OperationModuleViewModelCriteria : Criteria<OperationModuleViewModel>
    {
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<OperationModuleViewModelCriteria>.Register(e => e.Name);

        /// <summary>
        /// Name reads and writes through NameProperty rather than a backing field.
        /// </summary>
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }
    }
}
