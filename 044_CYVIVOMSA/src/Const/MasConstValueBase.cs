/*
 * Base entity for MSA constant rows that adds one persisted boolean, IsFixed, labelled as marking
 * preset data; ControlChartConst inherits it and is mapped to its own table.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Const
{
    /// <summary>
    /// MSA参数基类
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("MSA参数基类")]
    public class MasConstValueBase : DataEntity
    {
        [Label("是否预设数据")]
        public static readonly Property<bool> IsFixedProperty = P<MasConstValueBase>.Register(e => e.IsFixed);
        public bool IsFixed
        {
            get { return GetProperty(IsFixedProperty); }
            set { SetProperty(IsFixedProperty, value); }
        }
    }
}
