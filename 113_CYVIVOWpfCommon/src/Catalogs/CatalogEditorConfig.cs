/*
 * Editor configuration carrying the catalog type; CatalogEditor rejects an empty value and uses it
 * to load that type's catalog entries.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Common.Catalogs
{
    public class CatalogEditorConfig : BaseEditorConfig
    {
        public string CatalogType
        {
            get;
            set;
        }
    }
}
