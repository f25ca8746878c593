using System.Collections.Generic;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 原生 SQL 查询（视图映射用）：SelectStatement 为查询语句，CountStatement 为计数语句；
    /// 作为视图来源时按 SelectStatement 生成子查询。
    /// </summary>
    public class SQLServerQuery : IQuery
    {
        /// <summary>查询语句</summary>
        public string SelectStatement { get; set; }

        /// <summary>计数语句</summary>
        public string CountStatement { get; set; }

        public ITableSource MainTable => null;
        public IList<IOrderBy> OrderBy { get; } = new List<IOrderBy>();
        public IList<string> GroupBy { get; } = new List<string>();
        public IConstraint Where { get; set; }
        public ISource From { get; set; }
        public IList<IJoin> Joins { get; } = new List<IJoin>();
        public IQueryNode Selection { get; set; }

        /// <summary>生成 SQL：即查询语句（无参数）</summary>
        public string ToSql(out List<object> parameters)
        {
            parameters = new List<object>();
            return this.SelectStatement;
        }

        public override string ToString() => this.SelectStatement;
    }
}
