/*
 * Holds lookup caches for an import: reference-property values keyed by name, enum members keyed
 * by type and text, catalog lists, and a free-form HybridDictionary. Each is created empty with
 * the instance and exposed only through a read-only getter, so callers share and fill the same
 * dictionaries but cannot replace them.
 */
using CYVIVO.Common.Catalogs;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CYVIVO.Common.Import
{
    public class CacheData
    {
        private Dictionary<string, Dictionary<string, object>> _refPropertyData =new Dictionary<string, Dictionary<string, object>>();

        public Dictionary<string, Dictionary<string, object>> RefPropertyData => _refPropertyData;

        private Dictionary<Type, Dictionary<string, Enum>> _enumData = new Dictionary<Type, Dictionary<string, Enum>>();

        public Dictionary<Type, Dictionary<string, Enum>> EnumData => _enumData;

        private Dictionary<string, List<Catalog>> _catalogData= new Dictionary<string, List<Catalog>>();
        public Dictionary<string, List<Catalog>> CatalogData => _catalogData;

        HybridDictionary _customData = new HybridDictionary();
        public HybridDictionary CustomData => _customData;


    }
}
