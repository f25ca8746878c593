/*
 * Domain service that reads process FMEA functions through the injected dao. It can look up one
 * function by id, or build a related set from one function, its parent and its direct children.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using System.Linq.Expressions;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaFunctionService : DomainService
    {
        private readonly ProcessFmeaFunctionDao _processFmeaFunctionDao;

        public ProcessFmeaFunctionService(ProcessFmeaFunctionDao processFmeaFunctionDao)
        { 
            _processFmeaFunctionDao = processFmeaFunctionDao;
        }

        public virtual ProcessFmeaFunction GetById(double id)
        {
            return _processFmeaFunctionDao.GetById(id);
        }

        /// <summary>
        /// 获取存在关联关系的列表数据
        /// </summary>
        /// <param name="funcId">需要把自己加进去</param>
        /// <param name="pId">父级id</param>
        /// <returns></returns>
        public virtual EntityList<ProcessFmeaFunction> GetRelationList(double funcId, double? pId)
        {
            // The filter matches three cases: the row whose Id is funcId, the row whose Id equals
            // pId when pId has a value, and every row whose ParentFunctionId is funcId. For
            // example, funcId 5 and pId 2 return row 5, row 2 and the children of 5, while a null
            // pId returns only row 5 and its children.
            return _processFmeaFunctionDao.FindMany(p => p.Id == funcId || (p.Id == pId && pId != null) || p.ParentFunctionId == funcId
                , null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
