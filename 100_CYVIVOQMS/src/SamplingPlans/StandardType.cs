/*
 * Defines a standard type record that carries a state through IStateEntity and shows its Name as
 * the display member. A new instance starts Active, with UpdateDate set to the local time of
 * construction.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.QMS;

namespace CYVIVO.QMS.SamplingPlans
{
    
    /// <summary>
    /// 标准类型
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("标准类型")]//StandardType
    [DisplayMember(nameof(Name))]
    public partial class StandardType : DataEntity, IStateEntity
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public StandardType()
        {
            // DateTime.Now is local time, not UTC, so the stamp depends on the server's time zone.
            this.UpdateDate = DateTime.Now;
            this.State = State.Active;
        }
        public string Name
        {
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }


        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<StandardType>.Register(e => e.State);
        public State State
        {
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }
    }
}
