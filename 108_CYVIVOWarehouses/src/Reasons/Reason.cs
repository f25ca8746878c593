/*
 * Defines a reason record with a code, a name, a ReasonType group, a state and a remark, persisted
 * to WH_REASON and listed by Code. ReasonController reads these records, returns only enabled
 * ones, and turns them into ReasonData carrying just Id, Code and Name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 原因
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("原因")]
    [DisplayMember(nameof(Code))]
    [ConditionQueryType(typeof(ReasonCriteria))]
    public class Reason : DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<Reason>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<Reason>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 原因类型
        /// </summary>
        [Label("原因类型")]
        public static readonly Property<ReasonType> ReasonTypeProperty = P<Reason>.Register(e => e.ReasonType);
        /// <summary>
        /// The grouping key that every ReasonController query filters on, alongside State.
        /// </summary>
        public ReasonType ReasonType
        {
            get { return GetProperty(ReasonTypeProperty); }
            set { SetProperty(ReasonTypeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<Reason>.Register(e => e.State);
        /// <summary>
        /// ReasonController returns only State.Enable reasons; a record in any other state stays
        /// stored but is hidden from those queries.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<Reason>.Register(e => e.Remark);
        /// <summary>
        /// Not copied into ReasonData, so the remark is not part of the data the controller's
        /// ReasonData queries return.
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

    }

    /// <summary>
    /// 原因映射到表 WH_REASON
    /// </summary>
    internal class ReasonConfig : EntityConfig<Reason>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WH_REASON").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
