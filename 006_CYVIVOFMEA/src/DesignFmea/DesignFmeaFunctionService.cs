/*
 * Service over DesignFmeaFunctionDao that offers single lookups by id and a relation list
 * returning a function with its parent and direct children in one query.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.DesignFmea
{
    public class DesignFmeaFunctionService 
            :DomainService
    {
        private readonly DesignFmeaFunctionDao _designFmeaFunctionDao;

        public DesignFmeaFunctionService(DesignFmeaFunctionDao designFmeaFunctionDao)
        {
            this._designFmeaFunctionDao = designFmeaFunctionDao;
        }

        public virtual DesignFmeaFunction GetById(double id)
        {
            return _designFmeaFunctionDao.GetById(id);
        }

        //根据指定的FuncId 获取子级以及上级Func数据
        public virtual EntityList<DesignFmeaFunction> GetRelationList(double funcId,double? pId)
        {         
            // When pId is null the middle clause is false, so the result is the function plus
            // every function whose ParentFunctionId equals funcId. For example, funcId 3 with pId
            // 1 returns Id 3, Id 1 and the children of 3, but not their children.
            return _designFmeaFunctionDao.FindMany(p => p.Id == funcId 
                                                    || p.Id==pId && pId!=null
                                                    || p.ParentFunctionId == funcId, default, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
