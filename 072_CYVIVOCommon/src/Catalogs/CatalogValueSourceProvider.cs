/*
 * Offers catalogs as attach property value sources. Each catalog type becomes a source type whose
 * Id is the type Code, and each catalog of that type becomes an entry with Id = catalog Code and
 * Name = catalog Name. As a concrete class with an implicit parameterless constructor, it is
 * picked up by the controller's module scan.
 */
using CYVIVO.Common.AttachPropertys;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Common.Catalogs
{
    class CatalogValueSourceProvider : IAttachValueSourceProvider
    {
        public IEnumerable<AttachValueSourceType> GetSourceTypes()
        {
            var list = new AttachValueSourceTypeList();
            var catalogTypeLit = AppRuntime.Service.Resolve<CatalogController>().GetCatalogTypeList();
            list.AddRange(catalogTypeLit.Select(p => new AttachValueSourceType()
            {
                Id = p.Code,
                Name = p.Name,
                Description = p.Description
            }));
            return list;
        }

        public AttachValueSourceProvider AttachValueSourceProvider
        {
            get 
            {
                // The delegate resolves CatalogController and queries on every invocation, so each
                // call sees current catalogs.
                return type => 
                { 
                    var list=AppRuntime.Service.Resolve<CatalogController>().GetCatalogList(type);
                    var result=new AttachValueSourceList();
                    result.AddRange(list.Select(p => new AttachValueSource() { Id = p.Code, Name = p.Name }));
                    return result;
                };

            }
        }
    }
}
