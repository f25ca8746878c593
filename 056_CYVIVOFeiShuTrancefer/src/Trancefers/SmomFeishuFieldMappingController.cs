/*
 * Query service for mapping rows: one method returns the rows whose ConfigId equals a given config
 * id, and the other returns the rows whose Id is in a given list, passing eager-load options
 * through to ToList.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.FeiShu.Trancefer.Trancefers
{
    #region Service Layer
    public partial class SmomFeishuFieldMappingController : DomainController
    {
        public virtual EntityList<SmomFeishuFieldMapping> GetSmomFeishuFieldMappingList(double smomFeiShuDataId)
        {
            return DB.Query<SmomFeishuFieldMapping>().Where(p => p.ConfigId == smomFeiShuDataId).ToList();
        }
        public virtual EntityList<SmomFeishuFieldMapping> GetSupplierReturnDetailList(List<double> oldDtlIds, EagerLoadOptions elo)
        {
            return DB.Query<SmomFeishuFieldMapping>().Where(p => oldDtlIds.Contains(p.Id)).ToList(null, elo);
        }
    }





    #endregion


}
