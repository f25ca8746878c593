/*
 * Root entity for one scoring item, identified by code and name, ordered by DisplayOrder and tied
 * to a TargetType. Its ScoreParamDetail rows are children reached through a lazily fetched list.
 * Each of those rows points back to this item through ScoreParamId. CriteriaQuery marks it for
 * criteria-based querying, and ScoreParamConfig maps it with phantoms disabled.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.TargetProjects
{

    /// <summary>
    /// 评分参数配置
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("评分参数配置")]
    public class ScoreParam : DataEntity
	{
        #region 属性定义

        #region 内部属性

        #region Code

        [Label("评分项编码")]
        public static readonly Property<string> CodeProperty =
            P<ScoreParam>.Register<string>(e => e.Code);

        /// <summary>
        /// Unlike TargetProject.Code, this code has no Required or NotDuplicate attribute, so this
        /// class rejects neither empty nor repeated codes.
        /// </summary>
        public string Code
        {
            get
            {
                return (string)GetProperty(CodeProperty);
            }
            set
            {
                SetProperty(CodeProperty, value);
            }
        }
        #endregion

        #region Name

        [Label("评分项名称")]
        public static readonly Property<string> NameProperty =
            P<ScoreParam>.Register<string>(e => e.Name);

        public string Name
        {
            get
            {
                return (string)GetProperty(NameProperty);
            }
            set
            {
                SetProperty(NameProperty, value);
            }
        }
        #endregion

        #region DisplayOrder

        [Label("显示顺序")]
        public static readonly Property<int> DisplayOrderProperty =
            P<ScoreParam>.Register<int>(e => e.DisplayOrder);

        /// <summary>
        /// A plain int with no range check in this class.
        /// </summary>
        public int DisplayOrder
        {
            get
            {
                return GetProperty(DisplayOrderProperty);
            }
            set
            {
                SetProperty(DisplayOrderProperty, value);
            }
        }
        #endregion

        #region TargetType

        [Label("优化目标项")]
        public static readonly Property<TargetType> TargetTypeProperty =
            P<ScoreParam>.Register<TargetType>(e => e.TargetType);

        /// <summary>
        /// The optimisation target this item scores toward, held as a TargetType value.
        /// </summary>
        public TargetType TargetType
        {
            get
            {
                return GetProperty(TargetTypeProperty);
            }
            set
            {
                this.SetProperty(TargetTypeProperty, value);
            }
        }
        #endregion
         

        #region ScoreParamDetailList

        public static readonly ListProperty<EntityList<ScoreParamDetail>> ScoreParamDetailListProperty =
            P<ScoreParam>.RegisterList<EntityList<ScoreParamDetail>>(e => e.ScoreParamDetailList);

        /// <summary>
        /// Getter only, so callers change the details through the returned list, obtained via
        /// GetLazyList, rather than by replacing the list.
        /// </summary>
        public EntityList<ScoreParamDetail> ScoreParamDetailList
        {
            get { return GetLazyList(ScoreParamDetailListProperty); }
        }

        #endregion
        #endregion

        #endregion
    }
}
