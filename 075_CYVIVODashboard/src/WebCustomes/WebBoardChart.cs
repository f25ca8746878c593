/*
 * Defines the web board chart entity, stored in DASHBOARD_WEBCHART, with a name, attachment URL,
 * description, chart type and its uploaded files. Its config requires a non-empty, non-duplicate
 * Name, which lets the controller find the single "HOME" chart. The controller writes
 * AttachmentUrl after an upload, and the repository passes inserts unchanged to its base.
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
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYVIVO.Dashboard.WebCustomes
{
    [Label("Web端看板图表")]
    [DisplayMember("Name")]
    [RootEntity]
    [Serializable]
	public class WebBoardChart: DataEntity
	{
		public static readonly Property<string> NameProperty = P<WebBoardChart>.Register(e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}

        /// <summary>
        /// Holds the folder written by UploadAttachments: the discriminator value, then "/", then
        /// the chart Id. That whole string must fit in 240 characters.
        /// </summary>
        [MaxLength(240)]
		public static readonly Property<string> AttachmentUrlProperty = P<WebBoardChart>.Register(e => e.AttachmentUrl);
		public string AttachmentUrl
		{
			get { return GetProperty(AttachmentUrlProperty); }
			set { SetProperty(AttachmentUrlProperty, value); }
		}

		public static readonly Property<string> DescriptionProperty = P<WebBoardChart>.Register(e => e.Description);
		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			set { SetProperty(DescriptionProperty, value); }
		}

		public static readonly Property<WebBoardChartType> TypeProperty = P<WebBoardChart>.Register(e => e.Type);
		public WebBoardChartType Type
		{
			get { return GetProperty(TypeProperty); }
			set { SetProperty(TypeProperty, value); }
		}

		/// <summary>
		/// The file rows are left out of JSON output; they are the WebBoardChartAttachment children
		/// uploaded for this chart.
		/// </summary>
		[Label("附件明细")]
		[JsonIgnore]
		public static readonly ListProperty<EntityList<WebBoardChartAttachment>> FilesProperty = P<WebBoardChart>.RegisterList(e => e.Files);
		public EntityList<WebBoardChartAttachment> Files
		{
			get { return GetLazyList(FilesProperty); }
		}

    }

    internal class WebBoardChartConfig : EntityConfig<WebBoardChart>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
            rules.Add(WebBoardChart.NameProperty, new RequiredRule());
            // A unique Name lets the controller's "HOME" lookups take the first match.
            rules.Add(WebBoardChart.NameProperty, new NotDuplicateRule());
        }

        protected override void ConfigMeta()
        {
            Meta.MapTable("DASHBOARD_WEBCHART")
                .MapAllProperties();
            Meta.EnableSort();
            Meta.EnableInvOrg();
        }
    }

    public class WebBoardChartRepository : DashboardEntityRepository<WebBoardChart>
    {
        /// <summary>
        /// Both overrides only call the base, so inserts behave as in DashboardEntityRepository.
        /// </summary>
        protected override void Insert(Entity entity)
        {
            base.Insert(entity);
        }

        public override void InsertToPersistence(Entity data)
        {
            base.InsertToPersistence(data);
        }
    }
}
