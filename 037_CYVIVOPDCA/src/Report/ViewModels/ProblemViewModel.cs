/*
 * Defines a root view model that carries one problem's data: its id, level, description, remark,
 * quality type, rectification flag and a set of defect-code strings. It links to a Defect through
 * a nullable id, so a problem may have no defect, and to its parent Improvement through an id
 * registered with ReferenceType.Parent. DefectCode, DefectDefectLevel and DefectCodeDescritption
 * are plain stored strings. Nothing in this class fills them from the linked Defect, so they stay
 * consistent with DefectId only if they are set together with it.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PDCA.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;
using System;

namespace CYVIVO.PDCA.Report.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("问题ViewModel")]
    public class ProblemViewModel : ViewModel
    {
        #region ProblemId
        /// <summary>
        /// ProblemId is a plain double property, not a reference pair. It holds the key without any
        /// entity that could be loaded through it.
        /// </summary>
        [Label("问题ID")]
        public static readonly Property<double> ProblemIdProperty =
        P<ProblemViewModel>.Register(e => e.ProblemId);
        public double ProblemId
        {
            get { return GetProperty(ProblemIdProperty); }
            set { SetProperty(ProblemIdProperty, value); }
        }
        #endregion

        #region DefectLevel
        /// <summary>
        /// The problem's own level. It is kept apart from DefectDefectLevel further down, which is
        /// labelled as the defect's level, and each is set on its own.
        /// </summary>
        [Label("问题等级")]
        public static readonly Property<string> DefectLevelProperty =
        P<ProblemViewModel>.Register(e => e.DefectLevel);
        public string DefectLevel
        {
            get { return GetProperty(DefectLevelProperty); }
            set { SetProperty(DefectLevelProperty, value); }
        }
        #endregion

        #region DefectDescritption
        [Label("问题描述")]
        public static readonly Property<string> DefectDescritptionProperty =
        P<ProblemViewModel>.Register(e => e.DefectDescritption);
        public string DefectDescritption
        {
            get { return GetProperty(DefectDescritptionProperty); }
            set { SetProperty(DefectDescritptionProperty, value); }
        }
        #endregion

        #region Remark
        [Label("备注")]
        public static readonly Property<string> RemarkProperty =
        P<ProblemViewModel>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region QualityType
        [Label("质量类型")]
        public static readonly Property<QualityType> QualityTypeProperty =
        P<ProblemViewModel>.Register(e => e.QualityType);
        public QualityType QualityType
        {
            get { return GetProperty(QualityTypeProperty); }
            set { SetProperty(QualityTypeProperty, value); }
        }
        #endregion

        #region IsRectifyed
        [Label("是否整改")]
        public static readonly Property<YesNo> IsRectifyedProperty =
        P<ProblemViewModel>.Register(e => e.IsRectifyed);
        public YesNo IsRectifyed
        {
            get { return GetProperty(IsRectifyedProperty); }
            set { SetProperty(IsRectifyedProperty, value); }
        }
        #endregion

        #region 引用属性 Defect
        /// <summary>
        /// DefectId is double?, while the other ids cast to plain double, so this link may be empty
        /// and reading it then returns null. Its label has the same text as
        /// DefectCodeDescritption's.
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly IRefIdProperty DefectIdProperty =
            P<ProblemViewModel>.RegisterRefId(e => e.DefectId, ReferenceType.Normal);
        public double? DefectId
        {
            get { return (double?)GetRefId(DefectIdProperty); }
            set { SetRefId(DefectIdProperty, value); }
        }

        public static readonly RefEntityProperty<Defect> DefectProperty =
               P<ProblemViewModel>.RegisterRef(e => e.Defect, DefectIdProperty);
        public Defect Defect
        {
            get { return GetRefEntity(DefectProperty); }
            set { SetRefEntity(DefectProperty, value); }
        }
        #endregion

        #region Improvement
        /// <summary>
        /// ReferenceType.Parent makes the Improvement the owner of this view model, the same parent
        /// link that RejectReason and SignatureInfo use.
        /// </summary>
        [Label("改善清单")]
        public static readonly IRefIdProperty ImprovementIdProperty =
                    P<ProblemViewModel>.RegisterRefId(e => e.ImprovementId, ReferenceType.Parent);
        public double ImprovementId
        {
            get { return (double)GetRefId(ImprovementIdProperty); }
            set { SetRefId(ImprovementIdProperty, value); }
        }

        public static readonly RefEntityProperty<Improvement> ImprovementProperty =
                   P<ProblemViewModel>.RegisterRef(e => e.Improvement, ImprovementIdProperty);
        public Improvement Improvement
        {
            get { return GetRefEntity(ImprovementProperty); }
            set { SetRefEntity(ImprovementProperty, value); }
        }
        #endregion

        #region DefectCode
        /// <summary>
        /// DefectCode is not tied to DefectId. Linking a different Defect leaves this string
        /// unchanged until it is set again.
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> DefectCodeProperty =
        P<ProblemViewModel>.Register(e => e.DefectCode);
        public string DefectCode
        {
            get { return GetProperty(DefectCodeProperty); }
            set { SetProperty(DefectCodeProperty, value); }
        }
        #endregion

        #region DefectDefectLevel
        [Label("缺陷问题等级")]
        public static readonly Property<string> DefectDefectLevelProperty =
        P<ProblemViewModel>.Register(e => e.DefectDefectLevel);
        public string DefectDefectLevel
        {
            get { return GetProperty(DefectDefectLevelProperty); }
            set { SetProperty(DefectDefectLevelProperty, value); }
        }
        #endregion

        #region DefectCodeDescritption
        /// <summary>
        /// The same label is applied to both the static field and the property below, and it
        /// repeats the text used on DefectIdProperty.
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> DefectCodeDescritptionProperty =
        P<ProblemViewModel>.Register(e => e.DefectCodeDescritption);
        [Label("缺陷代码描述")]
        public string DefectCodeDescritption
        {
            get { return GetProperty(DefectCodeDescritptionProperty); }
            set { SetProperty(DefectCodeDescritptionProperty, value); }
        }
        #endregion
    }
}
