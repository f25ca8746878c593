/*
 * Collects the batch re-judgement input for rolled inspections: the judgement result, the handling
 * plan, and the main and assisting handlers. Each value is a managed property accessed only
 * through GetProperty and SetProperty.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.QMS.RolledChecks.ViewModels
{
    /// <summary>
    /// 打卷检验--批量复判
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("打卷检验-批量复判ViewModel")]
    public class RolledCheckViewModel : CYVIVO.Domain.ViewModel
    {
        /// <summary>
        /// 复判
        /// </summary>
        [Label("复判")]
        public static readonly Property<JudgeResultEnum?> JudgeResultEnumProperty = P<RolledCheckViewModel>.Register(e => e.JudgeResultEnum);
        /// <summary>
        /// Nullable, so a re-judgement can be submitted without a result; names and types match the
        /// RolledCheckData fields except BillIdList.
        /// </summary>
        public JudgeResultEnum? JudgeResultEnum
        {
            get { return GetProperty(JudgeResultEnumProperty); }
            set { SetProperty(JudgeResultEnumProperty, value); }
        }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<RolledCheckViewModel>.Register(e => e.SolutionType);
        /// <summary>
        /// Nullable handling plan; null means none was chosen.
        /// </summary>
        public ZENNOTIAProcessMode? SolutionType
        {
            get { return GetProperty(SolutionTypeProperty); }
            set { SetProperty(SolutionTypeProperty, value); }
        }

        /// <summary>
        /// 主处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<RolledCheckViewModel>.Register(e => e.Responsible);
        public string Responsible
        {
            get { return GetProperty(ResponsibleProperty); }
            set { SetProperty(ResponsibleProperty, value); }
        }

        /// <summary>
        /// 协助处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<RolledCheckViewModel>.Register(e => e.JoinResponsible);
        /// <summary>
        /// Carries the same display label as Responsible, so the two fields are told apart by
        /// property name, not by label.
        /// </summary>
        public string JoinResponsible
        {
            get { return GetProperty(JoinResponsibleProperty); }
            set { SetProperty(JoinResponsibleProperty, value); }
        }
    }
}
