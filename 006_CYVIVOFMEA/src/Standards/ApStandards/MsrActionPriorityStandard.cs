/*
 * MSR action priority standard row, which adds a length-limited MonitorEffectiveness text to the
 * shared ActionPriorityStandard fields. The config maps every registered property to its own
 * table, kept apart from the design and process AP tables. GetProperty and SetProperty route the
 * wrapper through the registered static property.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;



namespace CYVIVO.FMEA.Standards.ApStandards
{
    [Serializable]
   [DisplayMember(nameof(MsrActionPriorityStandard.ApLevel))]
   [Label("行动优先级（AP）")]
    [RootEntity]
    public class MsrActionPriorityStandard : ActionPriorityStandard
    {
        ///<summary>
        /// 监视有效性
        ///</summary>
        [Label("监视有效性")]
        [MaxLength(200)]
        public static readonly Property<string> MonitorEffectivenessProperty = P<MsrActionPriorityStandard>.Register(e => e.MonitorEffectiveness);

        public string MonitorEffectiveness
        {
            get { return GetProperty(MonitorEffectivenessProperty); }
            set { SetProperty(MonitorEffectivenessProperty, value); }
        }
    }

    class MsrActionPriorityStandardConfig : EntityConfig<MsrActionPriorityStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_AP_STD")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
