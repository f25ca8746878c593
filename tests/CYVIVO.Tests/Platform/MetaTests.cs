/*
 * Defines small bills, submit handlers, web and WPF view configs, and a service with a fallback
 * numbering dependency, then tests how the platform discovers and combines them. The tests cover
 * an in-memory event bus, a local message queue with redelivery, the submit-event container, view
 * metadata inheritance and constructor injection through ServiceContainer. Handlers and view
 * configs are never registered by the tests. They are found by their base types, OnSubmitting,
 * OnSubmitted, WebViewConfig and WPFViewConfig, and bound by generic argument. MetaTestBill is the
 * shared base entity, and its two subclasses show what a derived type inherits when it has its own
 * config and when it has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using CYVIVO.Api;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Event.MQueue;
using CYVIVO.Events;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;

namespace CYVIVO.Tests
{
    #region 测试用的实体、事件处理、视图配置与服务

    [CYVIVO.ObjectModel.Label("单据")]
    public class MetaTestBill : Entity
    {
        public string Code { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Each handler appends a line here, so the test can check both which handlers ran and in
        /// what order.
        /// </summary>
        public List<string> Log { get; } = new List<string>();
    }

    public class MetaTestSaleBill : MetaTestBill
    {
        public string Customer { get; set; }
    }

    public class MetaTestPurchaseBill : MetaTestBill
    {
        public string Supplier { get; set; }
    }

    /// <summary>
    /// Declared for the base bill, yet expected to run for MetaTestSaleBill too. On insert it fills
    /// a missing Code with "NEW" and leaves an existing Code alone.
    /// </summary>
    public class MetaTestBillOnSubmitting : OnSubmitting<MetaTestBill>
    {
        protected override void Invoke(MetaTestBill entity, EntitySubmittingEventArgs e)
        {
            entity.Log.Add("bill submitting " + e.Action);
            if (e.Action == SubmitAction.Insert && entity.Code == null) entity.Code = "NEW";
        }
    }

    /// <summary>
    /// Declared only for the sale bill, so asking for submitted handlers of MetaTestBill returns
    /// none.
    /// </summary>
    public class MetaTestSaleBillOnSubmitted : OnSubmitted<MetaTestSaleBill>
    {
        protected override void Invoke(MetaTestSaleBill entity, EntitySubmittedEventArgs e)
        {
            entity.Log.Add("sale submitted " + e.Action);
        }
    }

    /// <summary>
    /// Base view used by MetaTestPurchaseBill, which has no config of its own. ConfigDetailsView
    /// adds to this for the details group only.
    /// </summary>
    public class MetaTestBillViewConfig : WebViewConfig<MetaTestBill>
    {
        public const string PrintView = "PrintView";

        protected override void ConfigView()
        {
            // Adds "PrintView" as a third group, after the list and details groups, in CreateAll's
            // output.
            View.DeclareExtendViewGroup(PrintView);
            // Inside this scope properties take the order they are declared in, so Remark comes
            // before Code even though Code is declared first on the class.
            using (View.OrderProperties(1))
            {
                View.Property(p => p.Remark).HasLabel("备注").Show(ShowInWhere.List | ShowInWhere.Detail);
                View.Property(p => p.Code).HasLabel("编码").Show();
            }
        }

        protected override void ConfigDetailsView()
        {
            // Remark becomes read-only only in the details view; the list view keeps it editable.
            View.Property(p => p.Remark).Readonly();
        }
    }

    /// <summary>
    /// Replaces the base config entirely: the sale list shows Code and Customer, the sale details
    /// show only Code, and Remark does not appear.
    /// </summary>
    public class MetaTestSaleBillViewConfig : WebViewConfig<MetaTestSaleBill>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.Code).Show();
        }

        protected override void ConfigListView()
        {
            View.Property(p => p.Customer).HasLabel("客户").Show(ShowInWhere.List);
        }
    }

    /// <summary>
    /// WPF views are configured separately from web views. This one shows only Remark, and only in
    /// tables, while the label "单据" comes from the entity's Label attribute.
    /// </summary>
    public class MetaTestBillWpfViewConfig : WPFViewConfig<MetaTestBill>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.Remark).Show(ShowInWhere.Table);
        }
    }

    public interface IMetaTestNumbering
    {
        string Next();
    }

    /// <summary>
    /// Resolving this interface with no registration falls back to MetaTestNumbering as a
    /// singleton, so all services share one counter.
    /// </summary>
    [Service(FallbackType = typeof(MetaTestNumbering), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public interface IMetaTestFallbackNumbering : IMetaTestNumbering { }

    public class MetaTestNumbering : IMetaTestFallbackNumbering
    {
        private int _n;
        /// <summary>
        /// The counter is incremented before use, so the first number is "NO1".
        /// </summary>
        public string Next() => "NO" + (++_n);
    }

    public class MetaTestBillService : DomainService
    {
        private readonly IMetaTestFallbackNumbering _numbering;

        public MetaTestBillService(IMetaTestFallbackNumbering numbering)
        {
            _numbering = numbering;
        }

        /// <summary>
        /// These attributes supply the descriptions that ApiDescriptor returns for the method, its
        /// return value and its prefix parameter.
        /// </summary>
        [ApiService("新单号")]
        [return: ApiReturn("单号")]
        public virtual string NewBillNo([ApiParameter("前缀", false)] string prefix) => prefix + _numbering.Next();
    }

    public class MetaTestEvent { public string Text { get; set; } }

    public class MetaTestChildEvent : MetaTestEvent { }

    #endregion

    public class MetaTests
    {
        [Fact]
        public void Event_bus_delivers_events_to_subscribers_of_their_type_and_base_type_until_they_unsubscribe()
        {
            var bus = new EventBus();
            var owner = new object();
            var received = new List<string>();
            // The same owner subscribes to the base event type and to the derived event type;
            // Unsubscribe later removes only the base subscription.
            bus.Subscribe<MetaTestEvent>(owner, e => received.Add("base:" + e.Text));
            bus.Subscribe<MetaTestChildEvent>(owner, e => received.Add("child:" + e.Text));

            bus.Publish(new MetaTestChildEvent { Text = "a" });
            bus.Publish(new MetaTestEvent { Text = "b" });
            bus.Unsubscribe<MetaTestEvent>(owner);
            bus.Publish(new MetaTestChildEvent { Text = "c" });

            // A child event reaches the base subscriber and then the child subscriber; a base
            // event reaches only the base subscriber. After unsubscribing, "c" reaches only the
            // child subscriber.
            Assert.Equal(new[] { "base:a", "child:a", "base:b", "child:c" }, received);
        }

        [Fact]
        public void Queued_messages_wait_for_a_subscriber_and_are_delivered_again_until_acknowledged()
        {
            var queue = new LocalMQueueEventBus();
            var deliveries = new List<string>();
            var done = new ManualResetEventSlim();
            using var cancel = new CancellationTokenSource();
            // Published before anyone subscribes; the message must wait in the queue.
            queue.PublishAsync(new MetaTestEvent { Text = "m1" }).Wait();

            queue.SubscribeAsync<MetaTestEvent>(args =>
            {
                lock (deliveries) deliveries.Add(args.Body.Text + "#" + args.DeliveryCount);
                // With AutoAck off, the first delivery stays unacknowledged and the message is
                // delivered again. Only the second delivery, with DeliveryCount 2, acknowledges
                // it.
                args.Ack = args.DeliveryCount == 2;
                if (args.Ack) done.Set();
            }, cancel, new SubscribeOptions { AutoAck = false }).Wait();

            // Gives redelivery up to five seconds before the test fails.
            Assert.True(done.Wait(5000));
            cancel.Cancel();
            Assert.Equal(new[] { "m1#1", "m1#2" }, deliveries);
            // The acknowledged message is gone from the queue.
            Assert.Equal(0, queue.Count<MetaTestEvent>());
        }

        [Fact]
        public void Submit_handlers_declared_for_an_entity_type_or_its_base_type_are_found_and_called()
        {
            var bill = new MetaTestSaleBill();
            var container = new SubmitEventContainer();

            // Handlers are fetched for the derived type, so base-type handlers must be included;
            // each is then invoked with an insert.
            foreach (var handler in container.GetSubmittingEvents(typeof(MetaTestSaleBill)))
                handler.Invoke(new EntitySubmittingEventArgs(bill, SubmitAction.Insert));
            foreach (var handler in container.GetSubmittedEvents(typeof(MetaTestSaleBill)))
                handler.Invoke(new EntitySubmittedEventArgs(bill, SubmitAction.Insert));

            Assert.Equal("NEW", bill.Code);
            // The order shows the submitting handler ran before the submitted handler.
            Assert.Equal(new[] { "bill submitting Insert", "sale submitted Insert" }, bill.Log);
            Assert.Empty(container.GetSubmittedEvents(typeof(MetaTestBill)));
        }

        [Fact]
        public void View_metadata_is_built_from_the_entitys_own_view_config_or_else_from_its_base_types()
        {
            var saleList = UIModel.Views.Create(typeof(MetaTestSaleBill), ViewConfig.ListViewGroup);
            var saleDetails = UIModel.Views.Create(typeof(MetaTestSaleBill), ViewConfig.DetailsViewGroup);
            var purchaseList = UIModel.Views.Create(typeof(MetaTestPurchaseBill), ViewConfig.ListViewGroup);
            var purchaseDetails = UIModel.Views.Create(typeof(MetaTestPurchaseBill), ViewConfig.DetailsViewGroup);
            var wpfList = UIModel.Views.Create(typeof(MetaTestBill), ViewConfig.ListViewGroup, ViewPlatform.WPF);

            Assert.Equal(new[] { "Code", "Customer" }, saleList.EntityProperties.Select(p => p.Name));
            Assert.Equal("客户", saleList.FindProperty("Customer").Label);
            Assert.Equal(new[] { "Code" }, saleDetails.EntityProperties.Select(p => p.Name));
            // The purchase bill uses the base config, which puts Remark before Code.
            Assert.Equal(new[] { "Remark", "Code" }, purchaseList.EntityProperties.Select(p => p.Name));
            Assert.Equal(ShowInWhere.List | ShowInWhere.Detail, purchaseList.FindProperty("Remark").ShowInWhere);
            Assert.False(purchaseList.FindProperty("Remark").IsReadonly);
            Assert.True(purchaseDetails.FindProperty("Remark").IsReadonly);
            // CreateAll yields every group in order, with the declared extension group last.
            Assert.Equal(new[] { "ListView", "DetailsView", "PrintView" }, UIModel.Views.CreateAll(typeof(MetaTestPurchaseBill)).Select(v => v.ViewGroup));
            Assert.Equal("单据", wpfList.Label);
            Assert.Equal(new[] { "Remark" }, wpfList.EntityProperties.Select(p => p.Name));
            Assert.Equal(ShowInWhere.Table, wpfList.FindProperty("Remark").ShowInWhere);
        }

        [Fact]
        public void Services_are_created_with_their_constructor_dependencies_and_the_declared_fallback_implementation()
        {
            // A fresh container, with fallbacks registered for the numbering interface and the
            // service, so the test does not touch AppRuntime's container.
            var container = new ServiceContainer();
            container.RegisterFallbacks(new[] { typeof(IMetaTestFallbackNumbering), typeof(MetaTestBillService) });
            Func<Type, object> resolve = container.Resolve;

            // Constructor arguments are filled by calling resolve for each parameter type.
            var first = (MetaTestBillService)ServiceActivator.CreateInstance(typeof(MetaTestBillService), resolve);
            var second = (MetaTestBillService)ServiceActivator.CreateInstance(typeof(MetaTestBillService), resolve);

            Assert.Equal("A-NO1", first.NewBillNo("A-"));
            // Two services, but one singleton numbering instance, so the second number continues
            // at 2.
            Assert.Equal("B-NO2", second.NewBillNo("B-"));
            var method = typeof(MetaTestBillService).GetMethod(nameof(MetaTestBillService.NewBillNo));
            Assert.Equal("单号", ApiDescriptor.GetReturn(method).Description);
            Assert.Equal("前缀", ApiDescriptor.DescribeParameter(method.GetParameters()[0]));
        }

        [Fact]
        public void Entity_configs_of_other_parts_run_after_the_entitys_own_mapping_and_column_settings_of_unmapped_properties_stop_no_config()
        {
            // Metadata for an entity whose extra property comes from a different assembly. The
            // test expects that property's column length of -1 to survive the entity's own
            // mapping.
            var bomDetail = CYVIVO.MetaModel.EntityConfig.GetMeta(typeof(CYVIVO.Items.ProductBomDetail));
            Assert.Equal(-1, bomDetail.Property(CYVIVO.Elec.Core.ProductBoms.ProductBomDetailExtension.GsspProperty).ColumnMeta.DataTypeLength);

            var ruleDetail = CYVIVO.MetaModel.EntityConfig.GetMeta(typeof(CYVIVO.Common.NumberRules.NumberRuleDetail));
            // The rule-detail config switches on phantom and sort support while excluding
            // AlgorithmClass from the mapped properties.
            Assert.True(ruleDetail.IsPhantomEnabled && ruleDetail.IsSortEnabled);
            Assert.DoesNotContain(ruleDetail.MappedProperties, p => p.Name == "AlgorithmClass");
            Assert.True(CYVIVO.MetaModel.EntityConfig.GetMeta(typeof(CYVIVO.BatchRecord.BatchRecords.BatchRecord)).IsPhantomEnabled);
        }
    }
}
