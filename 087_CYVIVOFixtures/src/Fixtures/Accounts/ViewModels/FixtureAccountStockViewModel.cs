/*
 * Summarizes fixture account stock per fixture encode and inventory organization, as an entity
 * mapped onto an aggregating SQL subquery instead of a table. Its properties hold the encode,
 * model and type codes plus total, pass and NG quantities.
 * FixtureAccountStockViewModelEntityConfig supplies the SQL and maps every property onto its
 * columns. Queries go through FixtureAccountStockViewModelCriteria, linked by the
 * ConditionQueryType attribute, whose Fetch hands itself to CoreFixtureController to load the
 * list.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Transactions;

namespace CYVIVO.Fixtures.Fixtures.Accounts.ViewModels
{
    #region 实体领域对象
    /// <summary>
    /// 工治具账户库存汇总
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(FixtureAccountStockViewModelCriteria))]
    public class FixtureAccountStockViewModel : Entity<double>
    {
        #region 工治具编码Id

        /// <summary>
        /// FixtureEncodeIdProperty
        /// </summary>
        [Label("工治具编码Id")]
        public static readonly CYVIVO.Domain.Property<double> FixtureEncodeIdProperty = P<FixtureAccountStockViewModel>.Register(e => e.FixtureEncodeId);

        /// <summary>
        /// 工治具编码Id
        /// </summary>
        public double FixtureEncodeId
        {
            // Part of the grouping key together with InvOrgId. It is taken straight from the
            // account rows, so it is present even when the encode join finds nothing.
            get { return GetProperty(FixtureEncodeIdProperty); }
            set { SetProperty(FixtureEncodeIdProperty, value); }
        }

        #endregion

        #region 工治具编码

        /// <summary>
        /// FixtureEncodeCodeProperty
        /// </summary>
        [Label("工治具编码")]
        public static readonly CYVIVO.Domain.Property<string> FixtureEncodeCodeProperty = P<FixtureAccountStockViewModel>.Register(e => e.FixtureEncodeCode);

        /// <summary>
        /// 工治具编码
        /// </summary>
        public string FixtureEncodeCode
        {
            // Comes from a LEFT JOIN on the encode table, so the column is null for accounts whose
            // encode Id matches no encode row.
            get { return GetProperty(FixtureEncodeCodeProperty); }
            set { SetProperty(FixtureEncodeCodeProperty, value); }
        }

        #endregion

        #region 工治具型号编码

        /// <summary>
        /// FixtureModelCodeProperty
        /// </summary>
        [Label("工治具型号编码")]
        public static readonly CYVIVO.Domain.Property<string> FixtureModelCodeProperty = P<FixtureAccountStockViewModel>.Register(e => e.FixtureModelCode);

        /// <summary>
        /// 工治具型号编码
        /// </summary>
        public string FixtureModelCode
        {
            get { return GetProperty(FixtureModelCodeProperty); }
            set { SetProperty(FixtureModelCodeProperty, value); }
        }

        #endregion

        #region 工治具型号名称

        /// <summary>
        /// FixtureModelNameProperty
        /// </summary>
        [Label("工治具型号名称")]
        public static readonly CYVIVO.Domain.Property<string> FixtureModelNameProperty = P<FixtureAccountStockViewModel>.Register(e => e.FixtureModelName);

        /// <summary>
        /// 工治具型号名称
        /// </summary>
        public string FixtureModelName
        {
            // Model code and name come from a second LEFT JOIN through the encode's model Id; a
            // missing encode or model leaves both null in the SQL result.
            get { return GetProperty(FixtureModelNameProperty); }
            set { SetProperty(FixtureModelNameProperty, value); }
        }

        #endregion

        #region 工治具类型ID

        /// <summary>
        /// FixtureTypeIdProperty
        /// </summary>
        [Label("工治具类型ID")]
        public static readonly CYVIVO.Domain.Property<double> FixtureTypeIdProperty = P<FixtureAccountStockViewModel>.Register(e => e.FixtureTypeId);

        /// <summary>
        /// 工治具类型ID
        /// </summary>
        public double FixtureTypeId
        {
            // Type Id and code come from a third LEFT JOIN through the model's type Id.
            get { return GetProperty(FixtureTypeIdProperty); }
            set { SetProperty(FixtureTypeIdProperty, value); }
        }

        #endregion

        #region 工治具类型编码

        /// <summary>
        /// FixtureTypeCodeProperty
        /// </summary>
        [Label("工治具类型编码")]
        public static readonly CYVIVO.Domain.Property<string> FixtureTypeCodeProperty = P<FixtureAccountStockViewModel>.Register(e => e.FixtureTypeCode);

        /// <summary>
        /// 工治具类型编码
        /// </summary>
        public string FixtureTypeCode
        {
            get { return GetProperty(FixtureTypeCodeProperty); }
            set { SetProperty(FixtureTypeCodeProperty, value); }
        }

        #endregion

        #region 库存组织

        /// <summary>
        /// InvOrgIdProperty
        /// </summary>
        [Label("库存组织")]
        public static readonly CYVIVO.Domain.Property<int> InvOrgIdProperty = P<FixtureAccountStockViewModel>.Register(e => e.InvOrgId);

        /// <summary>
        /// 库存组织
        /// </summary>
        public int InvOrgId
        {
            // Inventory organization is part of the GROUP BY, so the same encode in two
            // organizations yields two summary rows.
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }

        #endregion

        #region 总数量

        /// <summary>
        /// TotalQtyProperty
        /// </summary>
        [Label("总数量")]
        public static readonly CYVIVO.Domain.Property<int> TotalQtyProperty = P<FixtureAccountStockViewModel>.Register(e => e.TotalQty);

        /// <summary>
        /// 总数量
        /// </summary>
        public int TotalQty
        {
            // Sum of TOTAL_QTY over every non-phantom account with this encode and organization.
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        #endregion

        #region 合格数量

        /// <summary>
        /// PassQtyProperty
        /// </summary>
        [Label("合格数量")]
        public static readonly CYVIVO.Domain.Property<int> PassQtyProperty = P<FixtureAccountStockViewModel>.Register(e => e.PassQty);

        /// <summary>
        /// 合格数量
        /// </summary>
        public int PassQty
        {
            // Sum of TOTAL_QTY only for accounts whose QUALITY_STATE equals the first value
            // formatted into the SQL.
            get { return GetProperty(PassQtyProperty); }
            set { SetProperty(PassQtyProperty, value); }
        }

        #endregion

        #region 不合格数量

        /// <summary>
        /// NgQtyProperty
        /// </summary>
        [Label("不合格数量")]
        public static readonly CYVIVO.Domain.Property<int> NgQtyProperty = P<FixtureAccountStockViewModel>.Register(e => e.NgQty);

        /// <summary>
        /// 不合格数量
        /// </summary>
        public int NgQty
        {
            // Sum of TOTAL_QTY for the second formatted quality state. Accounts in any other state
            // count toward TotalQty only, so PassQty plus NgQty can be less than TotalQty.
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// FixtureAccountStockViewModel配置
    /// </summary>
    internal class FixtureAccountStockViewModelEntityConfig : EntityConfig<FixtureAccountStockViewModel>
    {
        protected override void ConfigMeta()
        {
            // {0} and {1} are replaced with the literal values 5 and 10 given to string.Format.
            // For example, if one encode and organization has accounts with TOTAL_QTY 3 at state
            // 5, 2 at state 10 and 4 at another state, the result is TOTAL_QTY 9, PASS_QTY 3 and
            // NG_QTY 2. Rows whose IS_PHANTOM is not 0 are excluded before grouping.
            string virtualSQL = string.Format(@"(SELECT acc.FIXTURE_ENCODE_ID AS FIXTURE_ENCODE_ID,
                                  acc.INV_ORG_ID AS INV_ORG_ID,
                                  en.Code AS FIXTURE_ENCODE_CODE,
								  em.CODE AS FIXTURE_MODEL_CODE,
								  em.NAME AS FIXTURE_MODEL_NAME,
								  et.ID AS FIXTURE_TYPE_ID,
                                  et.Code AS FIXTURE_TYPE_CODE,
                                  SUM(acc.TOTAL_QTY) as TOTAL_QTY,
                                  SUM(CASE WHEN acc.QUALITY_STATE = {0} THEN acc.TOTAL_QTY ELSE 0 END) AS PASS_QTY,
                                  SUM(CASE WHEN acc.QUALITY_STATE = {1} THEN acc.TOTAL_QTY ELSE 0 END) AS NG_QTY
                             FROM EMS_FIXTURE_ACC acc
                        LEFT JOIN EMS_FIXTURE_ENCODE en ON en.ID = acc.FIXTURE_ENCODE_ID
						LEFT JOIN EMS_FIXTURE_MODEL em ON em.ID=en.FIXTURE_MODEL_ID
						LEFT JOIN EMS_FIXTURE_TYPE et ON et.ID=em.FIXTURE_TYPE_ID
                            WHERE acc.IS_PHANTOM = 0
                         GROUP BY acc.FIXTURE_ENCODE_ID , acc.INV_ORG_ID,en.Code,em.CODE,em.NAME,et.ID,et.Code)", 5,
                                10);

            // Maps the entity onto the subquery and binds all registered properties. The column
            // aliases match the property names written in upper snake case, so keep both in step
            // when renaming.
            Meta.MapView(virtualSQL).MapAllProperties();

            // Marks the summary as a flat list, not a tree.
            Meta.IsTreeEntity = false;
        }

    }

    #endregion
}

namespace CYVIVO.Fixtures.Fixtures.Accounts
{
    #region 实体查询条件

    /// <summary>
    /// 账户查询视图的查询条件
    /// </summary> 
    [Serializable]
    [QueryEntity]
    public class FixtureAccountStockViewModelCriteria : FixtureAccountStockCriteria
    {
        /// <summary>
        /// 获取工治具账内存储
        /// </summary>
        protected override EntityList Fetch()
        {
            // Loading is delegated to CoreFixtureController, which receives this criteria object
            // as its filter.
            return AppRuntime.Service.Resolve<CoreFixtureController>().GetFixtureAccountStocksByCriteria(this);
        }
    }
    #endregion
}
