/*
 * Process-stage action priority standard row, which extends ActionPriorityStandard with a
 * length-limited Detectivity text. Its config maps the entity with every registered property to a
 * table separate from the design and MSR AP tables. The property wrapper delegates storage to the
 * static registered property.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;



namespace CYVIVO.FMEA.Standards.ApStandards
{
    [Serializable]
    [DisplayMember(nameof(ProcessActionPriorityStandard.ApLevel))]
    [Label("行动优先级（AP）")]
    [RootEntity]
    public class ProcessActionPriorityStandard : ActionPriorityStandard
    {
        ///<summary>
        /// 探测能力
        ///</summary>
        [Label("探测能力")]
        [MaxLength(200)]
        public static readonly Property<string> DetectivityProperty = P<ProcessActionPriorityStandard>.Register(e => e.Detectivity);

        public string Detectivity
        {
            get { return GetProperty(DetectivityProperty); }
            set { SetProperty(DetectivityProperty, value); }
        }
    }

    class ProcessActionPriorityStandardConfig : EntityConfig<ProcessActionPriorityStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_PRO_AP_STD")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
