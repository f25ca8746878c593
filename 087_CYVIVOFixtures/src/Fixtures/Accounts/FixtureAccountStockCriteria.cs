/*
 * Query entity for the fixture account stock summary. It holds three optional code filters;
 * GetFixtureAccountStocksByCriteria adds a substring match for each one that is neither null nor
 * empty and uses the inherited PagingInfo for paging. A filter left empty adds no condition, so an
 * empty criteria lists every row.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Fixtures.Fixtures.Accounts
{
    /// <summary>
    /// 工治具账户库存汇总的查询条件：编码、型号、类型（包含匹配）
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工治具账户库存查询实体")]
    public class FixtureAccountStockCriteria : Criteria
    {
        /// <summary>
        /// Matched by Contains against the view model's FixtureEncodeCode, which is also the sort
        /// key of the result.
        /// </summary>
        [Label("工治具编码")]
        public static readonly Property<string> FixtureEncodeCodeProperty = P<FixtureAccountStockCriteria>.Register(e => e.FixtureEncodeCode);
        public string FixtureEncodeCode
        {
            get { return GetProperty(FixtureEncodeCodeProperty); }
            set { SetProperty(FixtureEncodeCodeProperty, value); }
        }

        /// <summary>
        /// Matched by Contains against FixtureModelCode only when non-empty.
        /// </summary>
        [Label("工治具型号编码")]
        public static readonly Property<string> FixtureModelCodeProperty = P<FixtureAccountStockCriteria>.Register(e => e.FixtureModelCode);
        public string FixtureModelCode
        {
            get { return GetProperty(FixtureModelCodeProperty); }
            set { SetProperty(FixtureModelCodeProperty, value); }
        }

        /// <summary>
        /// Matched by Contains against FixtureTypeCode only when non-empty.
        /// </summary>
        [Label("工治具类型编码")]
        public static readonly Property<string> FixtureTypeCodeProperty = P<FixtureAccountStockCriteria>.Register(e => e.FixtureTypeCode);
        public string FixtureTypeCode
        {
            get { return GetProperty(FixtureTypeCodeProperty); }
            set { SetProperty(FixtureTypeCodeProperty, value); }
        }
    }
}
