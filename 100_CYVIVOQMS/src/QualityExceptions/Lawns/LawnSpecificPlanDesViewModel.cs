/*
 * View model holding the treatment plan a user enters for a lawn quality exception: a free-text
 * plan description, two handler fields, a ZENNOTIAProcessMode solution and a YesNo rework flag.
 * Each value lives in a registered managed property, and the CLR properties only read and write it
 * through GetProperty and SetProperty, so every access goes through the framework's property
 * store.
 */
using CYVIVO.Domain;
using System;
using System.Xml.Serialization;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.EventMessages;
using CYVIVO.Common;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    [Serializable]
    [RootEntity]
    [Label("新增草坪处理方案视图")]
    public class LawnSpecificPlanDesViewModel : ViewModel
    {
        [Label("详细处理方案描述")]
        public static readonly Property<string> SpecificPlanDesProperty = P<LawnSpecificPlanDesViewModel>.Register(e => e.SpecificPlanDes);
        public string SpecificPlanDes
        {
            get { return GetProperty(SpecificPlanDesProperty); }
            set { this.SetProperty(SpecificPlanDesProperty, value); }
        }
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<LawnSpecificPlanDesViewModel>.Register(e => e.Responsible);
        public string Responsible
        {
            get { return GetProperty(ResponsibleProperty); }
            set { this.SetProperty(ResponsibleProperty, value); }
        }
        /// <summary>
        /// JoinResponsible carries the same label as Responsible, but it is a separately registered
        /// property with its own stored value, so setting one does not change the other.
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<LawnSpecificPlanDesViewModel>.Register(e => e.JoinResponsible);
        public string JoinResponsible
        {
            get { return GetProperty(JoinResponsibleProperty); }
            set { this.SetProperty(JoinResponsibleProperty, value); }
        }
        /// <summary>
        /// The solution type and rework flag are nullable, so an unanswered choice stays null
        /// instead of taking the enum's first value.
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<LawnSpecificPlanDesViewModel>.Register(e => e.SolutionType);
        public ZENNOTIAProcessMode? SolutionType
        {
            get { return GetProperty(SolutionTypeProperty); }
            set { this.SetProperty(SolutionTypeProperty, value); }
        }
        [Label("是否返工返修")]
        public static readonly Property<YesNo?> IsReworkProperty = P<LawnSpecificPlanDesViewModel>.Register(e => e.IsRework);
        public YesNo? IsRework
        {
            get { return GetProperty(IsReworkProperty); }
            set { this.SetProperty(IsReworkProperty, value); }
        }
    }
}
