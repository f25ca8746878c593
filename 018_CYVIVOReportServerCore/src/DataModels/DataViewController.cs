/*
 * Serves DataView records as a domain controller that also implements IDataViewService. Both
 * methods return every DataView from GetAll. The newer GetDataView types the result as
 * IEnumerable<IDataView>, so callers depend only on the interface, and the obsolete method points
 * callers to it.
 */
using CYVIVO.Documents;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;

namespace CYVIVO.ReportServerCore.DataModels
{
    /// <summary>
    /// 数据视图控制器
    /// </summary>
    public class DataViewController : DomainController, IDataViewService
    {
        /// <summary>
        /// 功能：获取所有数据视图。
        /// </summary>
        /// <returns>数据视图集合</returns>
        [Obsolete("请调用GetDataView()方法")]
        public virtual EntityList<DataView> GetAllDataView()
        {
            return GetAll<DataView>();
        }

        /// <summary>
        /// 获取所有数据视图
        /// </summary>
        /// <returns>数据视图</returns>
        public virtual IEnumerable<IDataView> GetDataView()
        {
            return GetAll<DataView>();
        }
    }
}
