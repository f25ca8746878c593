/*
 * Defines a backing-cloth area conversion rule as a stored root entity. Each rule points at one
 * item group, carries a specification model string, and holds optional lower and upper bounds for
 * gram weight, width and a theoretical per-square-metre value. Every field is a registered managed
 * property, read and written through the entity's property store. The companion config maps all of
 * them to one table.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using System.ServiceModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using Microsoft.Extensions.Logging;
using CYVIVO.Serialization;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using CYVIVO.Resources;

using Newtonsoft.Json.Linq;

/// <summary>
/// 底布面积转换规则
/// </summary>
/// 
namespace CYVIVO.WMS.BottomAreaRules
{
    /// <summary>
    /// Rules are displayed by SpecificationModel, so two rules with the same specification model
    /// show the same text.
    /// </summary>
    [System.Serializable]
    [RootEntity]
    [CriteriaQuery]
    [DisplayMember(nameof(SpecificationModel))]
    [Label("底布面积转换规则")]
    public class BottomAreaRule:CYVIVO.Domain.DataEntity
    {
        /// <summary>
        /// Foreign-key side of the item-group reference, stored as a double. ItemGroupProperty
        /// below is registered against this id, so the id and the entity reference form one
        /// relationship.
        /// </summary>
        [Label("物料组")]
        public static readonly IRefIdProperty ItemGroupIdProperty = P<BottomAreaRule>.RegisterRefId<double>(e => e.ItemGroupId);

        public double? ItemGroupId
        {
            // The cast to double? lets an unset reference come back as null instead of a number.
            get { return (double?)this.GetRefNullableId(ItemGroupIdProperty); }
            set { this.SetRefNullableId(ItemGroupIdProperty, value); }
        }
        
        /// <summary>
        /// Required is placed on the entity reference, not on the id, and the id's own type stays
        /// nullable.
        /// </summary>
        [Required]
        [Label("物料组")]
        public static readonly RefEntityProperty<CYVIVO.Items.ItemGroups.ItemGroup> ItemGroupProperty = P<BottomAreaRule>.RegisterRef<CYVIVO.Items.ItemGroups.ItemGroup>(e => e.ItemGroup, ItemGroupIdProperty);

        public CYVIVO.Items.ItemGroups.ItemGroup ItemGroup
        {
            get { return this.GetRefEntity(ItemGroupProperty); }
            set { this.SetRefEntity(ItemGroupProperty, value); }
        }

		
		[Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<BottomAreaRule>.Register<string>(e => e.SpecificationModel);

        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
            set { this.SetProperty(SpecificationModelProperty, value); }
        }
	
		
		/// <summary>
		/// KMax and KMin bound the gram weight. Either may be null, and nothing in this file checks
		/// that KMin is not above KMax.
		/// </summary>
		[Label("克重最大值")]
        public static readonly Property<decimal?> KMaxProperty = P<BottomAreaRule>.Register<decimal?>(e => e.KMax);

        public decimal? KMax
        {
            get { return this.GetProperty(KMaxProperty); }
            set { this.SetProperty(KMaxProperty, value); }
        }
	
		
		[Label("克重最小值")]
        public static readonly Property<decimal?> KMinProperty = P<BottomAreaRule>.Register<decimal?>(e => e.KMin);

        public decimal? KMin
        {
            get { return this.GetProperty(KMinProperty); }
            set { this.SetProperty(KMinProperty, value); }
        }
	
		
		[Label("宽幅最大值")]
        public static readonly Property<decimal?> WMaxProperty = P<BottomAreaRule>.Register<decimal?>(e => e.WMax);

        public decimal? WMax
        {
            get { return this.GetProperty(WMaxProperty); }
            set { this.SetProperty(WMaxProperty, value); }
        }
	
		
		[Label("宽幅最小值")]
        public static readonly Property<decimal?> WMinProperty = P<BottomAreaRule>.Register<decimal?>(e => e.WMin);

        public decimal? WMin
        {
            get { return this.GetProperty(WMinProperty); }
            set { this.SetProperty(WMinProperty, value); }
        }
	
		
		[Label("单位平米理论最大值")]
        public static readonly Property<decimal?> TheoryMaxProperty = P<BottomAreaRule>.Register<decimal?>(e => e.TheoryMax);

        public decimal? TheoryMax
        {
            get { return this.GetProperty(TheoryMaxProperty); }
            set { this.SetProperty(TheoryMaxProperty, value); }
        }
	
		
		/// <summary>
		/// Lower theoretical per-square-metre bound, paired with TheoryMax and used under the name
		/// TheoryMix.
		/// </summary>
		[Label("单位平米理论最小值")]
        public static readonly Property<decimal?> TheoryMixProperty = P<BottomAreaRule>.Register<decimal?>(e => e.TheoryMix);

        public decimal? TheoryMix
        {
            get { return this.GetProperty(TheoryMixProperty); }
            set { this.SetProperty(TheoryMixProperty, value); }
        }
	
		
		
    }
	internal class BottomAreaRuleConfig : CYVIVO.MetaModel.EntityConfig<BottomAreaRule>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table Bottom_Area_Rule and maps all registered properties with
            // it, so a new registered property is mapped along with the rest.
            Meta.MapTable( "Bottom_Area_Rule").MapAllProperties();
			
			// Turns on the phantom option for this entity's metadata after the table mapping is
			// set.
			this.Meta.EnablePhantoms();
        }

        /// <summary>
        /// No rules are declared here, so this method adds no check for the required item group or
        /// for min/max ordering.
        /// </summary>
        protected override void AddValidations(CYVIVO.MetaModel.IValidationDeclarer rules)
        {
        }
    }

}
