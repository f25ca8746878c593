/*
 * Exposes six API services whose only action is to throw an ErrorCodeException typed by
 * FmeaValidationMsg. Four build it from an enum code with zero to three trailing arguments, and
 * two build it from a literal message string, one with format arguments and one without.
 */
using CYVIVO.Api;
using CYVIVO.Core.Exceptions;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Exceptions
{
    public class FmeaExceptionTestApiController : DomainController
    {
        [ApiService("异常测试1")]
        public virtual void Test()
        {
            throw new ErrorCodeException<FmeaValidationMsg>(FmeaValidationMsg.NodeNotSave);
        }

        [ApiService("异常测试2")]
        public virtual void Test2()
        {
            // Test2, Test3 and Test4 raise the same code with two, one and three arguments,
            // respectively.
            throw new ErrorCodeException<FmeaValidationMsg>(FmeaValidationMsg.FmeaElementNotDuplicate,"电脑","显示器");
        }

        [ApiService("异常测试3")]
        public virtual void Test3()
        {
            throw new ErrorCodeException<FmeaValidationMsg>(FmeaValidationMsg.FmeaElementNotDuplicate, "电脑");
        }

        [ApiService("异常测试4")]
        public virtual void Test4()
        {
            throw new ErrorCodeException<FmeaValidationMsg>(FmeaValidationMsg.FmeaElementNotDuplicate, "电脑", "显示器", "结构分析");

        }

        [ApiService("异常测试5")]
        public virtual void TestMsg1()
        {
            // This form passes literal message text, with no arguments, instead of an enum code.
            throw new ErrorCodeException<FmeaValidationMsg>("节点还未保存，不允许编辑！");

        }

        [ApiService("异常测试6")]
        public virtual void TestMsg2()
        {
            // The literal text holds {0} and {1} placeholders, followed by exactly two arguments.
            throw new ErrorCodeException<FmeaValidationMsg>("已存在FMEA标准[{0}]的聚焦元素[{1}]。", "电脑", "显示器");

        }
    }
}
