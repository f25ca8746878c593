/*
 * Root entity for a target plan, holding a required, non-duplicated code, a name, a default flag
 * and a remark. Its TargetProjectDetail children are reached through a lazily fetched list. It is
 * queried through CriteriaQuery and mapped by TargetProjectConfig with phantoms enabled, like
 * ContinuousProduce.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.TargetProjects
{

    /// <summary>
    /// 目标方案
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("目标方案")]
    public class TargetProject : DataEntity
	{

        #region 属性定义

        #region 内部属性

        #region Code

        [Required]
        [NotDuplicate]
        [Label("方案编码")]
        public static readonly Property<string> CodeProperty =
            P<TargetProject>.Register<string>(e => e.Code);

        /// <summary>
        /// With Required and NotDuplicate together, an empty code or one already used by another
        /// plan fails validation.
        /// </summary>
        public string Code
        {
            get
            {
                return GetProperty(CodeProperty);
            }
            set
            {
                SetProperty(CodeProperty, value);
            }
        }
        #endregion

        #region Name

        [Label("方案名称")]
        public static readonly Property<string> NameProperty =
            P<TargetProject>.Register<string>(e => e.Name);

        /// <summary>
        /// Name has no Required attribute, so a plan may be saved without one.
        /// </summary>
        public string Name
        {
            get
            {
                return GetProperty(NameProperty);
            }
            set
            {
                SetProperty(NameProperty, value);
            }
        }
        #endregion

        #region IsDefault

        [Label("是否默认")]
        public static readonly Property<bool> IsDefaultProperty =
            P<TargetProject>.Register<bool>(e => e.IsDefault);

        /// <summary>
        /// A plain bool flag with no validation attribute attached.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return GetProperty(IsDefaultProperty);
            }
            set
            {
                SetProperty(IsDefaultProperty, value);
            }
        }
        #endregion

        #region Remark

        [Label("备注")]
        public static readonly Property<string> RemarkProperty =
            P<TargetProject>.Register<string>(e => e.Remark);

        /// <summary>
        /// Free text with no length attribute, unlike ScoreParamDetail.ScoreEnumType.
        /// </summary>
        public string Remark
        {
            get
            {
                return GetProperty(RemarkProperty);
            }
            set
            {
                SetProperty(RemarkProperty, value);
            }
        }
        #endregion
         

        #region TargetProjectDetailList

        public static readonly ListProperty<EntityList<TargetProjectDetail>> TargetProjectDetailListProperty =
            P<TargetProject>.RegisterList<EntityList<TargetProjectDetail>>(e => e.TargetProjectDetailList);

        /// <summary>
        /// Getter only; details are changed through the returned list, which GetLazyList supplies
        /// on access.
        /// </summary>
        public EntityList<TargetProjectDetail> TargetProjectDetailList
        {
            get { return GetLazyList(TargetProjectDetailListProperty); }
        }

        #endregion
        #endregion

        #endregion
    }
}
