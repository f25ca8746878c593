/*
 * Carries the unqualified-result data of a glue patrol inspection as a view model. It holds the
 * defect codes, a defect description, the chosen process mode and who handles the defect. Every
 * value is a registered property read and written through GetProperty and SetProperty on its
 * static descriptor, and the class adds no other logic.
 */
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace CYVIVO.PQC.PatrolInspBills.Glue.ViewModels
{
    /// <summary>
    /// Marked Serializable, so instances can go through the standard runtime serialization as a
    /// whole object.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("背胶巡检不合格视图")]
    public class GluePatrolinspUnqualifiedViewModel : ViewModel
    {
        #region Defect
        /// <summary>
        /// JoinDefectCodes keeps all defect codes in one string rather than a collection.
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<GluePatrolinspUnqualifiedViewModel>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// 缺陷代码
        /// </summary>
        public string JoinDefectCodes
        {
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }

        /// <summary>
        /// DefectDescription is free text stored as a string.
        /// </summary>
        [Label("缺陷描述")]
        public static readonly Property<string> DefectDescriptionProperty = P<GluePatrolinspUnqualifiedViewModel>.Register(e => e.DefectDescription);
        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription
        {
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }

        /// <summary>
        /// ProcessMode is nullable, so a record may exist before any handling plan is chosen.
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> ProcessModeProperty = P<GluePatrolinspUnqualifiedViewModel>.Register(e => e.ProcessMode);
        /// <summary>
        /// 处理方案
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode
        {
            get { return GetProperty(ProcessModeProperty); }
            set { SetProperty(ProcessModeProperty, value); }
        }

        /// <summary>
        /// Responsible holds the handler as a string, not as a reference to a user entity.
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<GluePatrolinspUnqualifiedViewModel>.Register(e => e.Responsible);
        /// <summary>
        /// 处理人
        /// </summary>
        public string Responsible
        {
            get { return GetProperty(ResponsibleProperty); }
            set { SetProperty(ResponsibleProperty, value); }
        }
      
        /// <summary>
        /// Uses the same 处理人 label as ResponsibleProperty, so only the property names Responsible
        /// and JoinResponsible tell the two apart.
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<GluePatrolinspUnqualifiedViewModel>.Register(e => e.JoinResponsible);
        /// <summary>
        /// 处理人
        /// </summary>
        public string JoinResponsible
        {
            get { return GetProperty(JoinResponsibleProperty); }
            set { SetProperty(JoinResponsibleProperty, value); }
        }

        #endregion
    }
}
