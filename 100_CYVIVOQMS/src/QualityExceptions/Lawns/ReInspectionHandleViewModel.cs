/*
 * View model for recording a re-inspection after rework: the InspectionResult verdict and the
 * ZENNOTIAProcessMode to apply next. Both are nullable managed properties read and written through
 * GetProperty and SetProperty, so an unanswered choice stays null.
 */
using CYVIVO.Domain;
using System;
using System.Xml.Serialization;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.EventMessages;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    [Serializable]
    [RootEntity]
    public class ReInspectionHandleViewModel : ViewModel
    {
        /// <summary>
        /// The verdict and the follow-up solution are independent values; nothing in this class
        /// requires one when the other is set.
        /// </summary>
        [Label("返工后复判")]
        public static readonly Property<InspectionResult?> ReInspectionResultProperty = P<ReInspectionHandleViewModel>.Register(e => e.ReInspectionResult);

        public InspectionResult? ReInspectionResult
        {
            get { return GetProperty(ReInspectionResultProperty); }
            set { this.SetProperty(ReInspectionResultProperty, value); }
        }

        [Label("返工后处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ReSolutionTypeProperty = P<ReInspectionHandleViewModel>.Register(e => e.ReSolutionType);

        public ZENNOTIAProcessMode? ReSolutionType
        {
            get { return GetProperty(ReSolutionTypeProperty); }
            set { this.SetProperty(ReSolutionTypeProperty, value); }
        }
    }
}
