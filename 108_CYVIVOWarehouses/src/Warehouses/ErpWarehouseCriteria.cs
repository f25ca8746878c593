/*
 * Holds the two filter values, code and name, for the entity that names this type through
 * ConditionQueryType. Each value is a static property field with a wrapper over GetProperty and
 * SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// Erp子库查询条件
    /// </summary>
    [QueryEntity]
    [Serializable]
    [Label("Erp子库查询条件")]
    public class ErpWarehouseCriteria : Criteria
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<ErpWarehouseCriteria>.Register(e => e.Code);
        /// <summary>
        /// Code filter value; null when the caller sets none.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ErpWarehouseCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

    }
}
