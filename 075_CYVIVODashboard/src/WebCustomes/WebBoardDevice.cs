/*
 * Defines the web board device entity, stored in DASHBOARD_WEBDEVICE, with a display name, height,
 * width, a layout kept as a JSON string, and a description. DashboardController creates devices
 * with generated names from given sizes, lists them sorted by Width, and replaces LayoutJSON as a
 * whole. The config requires a non-empty, non-duplicate Name and sets a "max" length for the
 * LayoutJSON column.
 */
using System;
using System.ComponentModel;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Serialization;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace CYVIVO.Dashboard.WebCustomes
{
    [Label("Web端看板设备")]
    [DisplayMember("Name")]
    [RootEntity]
    [Serializable]
    public class WebBoardDevice: DataEntity
    {
        public static readonly Property<string> NameProperty = P<WebBoardDevice>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 高度
        /// </summary>
        public static readonly Property<decimal> HeightProperty = P<WebBoardDevice>.Register(e => e.Height);
        /// <summary>
        /// Set from the height passed to GenerateWebBoardDevice; no range check is made there or
        /// here.
        /// </summary>
        public decimal Height
        {
            get { return GetProperty(HeightProperty); }
            set { SetProperty(HeightProperty, value); }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public static readonly Property<decimal> WidthProperty = P<WebBoardDevice>.Register(e => e.Width);
        public decimal Width
        {
            get { return GetProperty(WidthProperty); }
            set { SetProperty(WidthProperty, value); }
        }


        /// <summary>
        /// Stored as opaque text that neither this entity nor the controller parses, so its shape
        /// is up to the callers.
        /// </summary>
        public static readonly Property<string> LayoutJSONProperty = P<WebBoardDevice>.Register(e => e.LayoutJSON);
        public string LayoutJSON
        {
            get { return GetProperty(LayoutJSONProperty); }
            set { SetProperty(LayoutJSONProperty, value); }
        }
        public static readonly Property<string> DescriptionProperty = P<WebBoardDevice>.Register(e => e.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }



    }

    internal class WebBoardDeviceConfig : EntityConfig<WebBoardDevice>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.Add(WebBoardDevice.NameProperty, new RequiredRule());
            // GenerateWebBoardDevice's numbered names are checked by these rules when saved.
            rules.Add(WebBoardDevice.NameProperty, new NotDuplicateRule());
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("DASHBOARD_WEBDEVICE")
                .MapAllProperties();
            // LayoutJSON is the only property given an explicit column length, "max", after the
            // blanket mapping.
            Meta.Property(WebBoardDevice.LayoutJSONProperty).MapColumn().HasLength("max");
            Meta.EnableSort();
            Meta.EnableInvOrg();
        }
    }
}
