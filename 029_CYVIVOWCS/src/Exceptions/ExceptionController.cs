/*
 * Validates a submitted CellException, then hands its warehouse code and barcode to the strategy
 * that its Flg selects.
 */
using CYVIVO.Domain;
using CYVIVO.WCS.Interfaces.datas;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WCS.Exceptions
{
    public class ExceptionController: DomainController
    {
        public virtual void HandleException(CellException excepitoData)
        {
            if (excepitoData == null)
            {
                throw new ValidationException("提交数据不能为空".L10N());
            }
            if (excepitoData.WarehouseCode.IsNullOrEmpty())
            {
                throw new ValidationException("提交的仓库编码不能为空".L10N());
            }
            // Only flags 1 to 4 pass, and that number is cast to ExceptionType, whose member name
            // picks the strategy class in ExceptionContext. Every check runs before any strategy
            // is created, so an invalid submission never reaches one.
            if(excepitoData.Flg <= 0 || excepitoData.Flg > 4)
            {
                throw new ValidationException("异常标志值不正确".L10N());
            }
            if (excepitoData.Barcode.IsNullOrEmpty())
            {
                throw new ValidationException("提交的垛号不能为空".L10N());
            }
            var exceptionType = (ExceptionType)excepitoData.Flg;
            var exceptionContext = new ExceptionContext(exceptionType);
            exceptionContext.HandelException(excepitoData.WarehouseCode, excepitoData.Barcode);
        }
    }
}
