/*
 * Declares operations, addressed by class and member name strings, for creating a child domain,
 * validating and building from a template, setting properties, invoking methods and unloading.
 */
namespace CYVIVO.APS.Common.DynamicLoadCodes
{
    public interface IDynamicLoadCode
    {
        void CreateChildDomain(string appName = "APSCustomDomainLoader");
        string ValidateCode(string template);
        void CreateAssembly(string template);
        void SetProperty(string className, string property, object propertyValue);
        object InvokeMethod(string className, string methodName, object[] args);
        void UnLoad();
    }
}
