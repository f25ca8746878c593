/*
 * Defines the SuperToBigGood rule entity and its configuration class. The entity pairs a small
 * roll's length, width and item name with a big roll's length and width. It only registers these
 * five properties and routes access through GetProperty and SetProperty. SuperToBigGoodConfig maps
 * it to the Super_To_BigGood table and declares its validation: every field is required, and the
 * small-roll length, width and item name together must not repeat.
 */
using System;
using System.Xml.Serialization;

using Newtonsoft.Json;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.MES.SuperToBigGoods
{
	/// <summary>
	/// 超市草转大货规则 (SuperToBigGood)。
	/// </summary>
	[CYVIVO.Domain.RootEntity]
	[System.SerializableAttribute]
	[CriteriaQuery]
	[CYVIVO.ObjectModel.Label("超市草转大货规则")]
	public partial class SuperToBigGood : CYVIVO.Domain.DataEntity
	{
		#region 属性定义
		
	    /// <summary>
	    /// 小卷卷长
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("小卷卷长")]
	    public static readonly CYVIVO.Domain.Property<decimal> SmallLongProperty = CYVIVO.Domain.P<SuperToBigGood>.Register(e => e.SmallLong); 
	
	    /// <summary>
	    /// 小卷卷长
	    /// </summary>
		public decimal SmallLong
	    {
	        get
	        {
	            // Small-roll length is one of the three fields that make up the uniqueness key
	            // declared in SuperToBigGoodConfig. To change that key, edit the NotDuplicateRule
	            // there.
	            return this.GetProperty(SmallLongProperty);
	        }
	        set
	        {
	            this.SetProperty(SmallLongProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 小卷幅宽
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("小卷幅宽")]
	    public static readonly CYVIVO.Domain.Property<decimal> SmallWidthProperty = CYVIVO.Domain.P<SuperToBigGood>.Register(e => e.SmallWidth); 
	
	    /// <summary>
	    /// 小卷幅宽
	    /// </summary>
		public decimal SmallWidth
	    {
	        get
	        {
	            return this.GetProperty(SmallWidthProperty);
	        }
	        set
	        {
	            this.SetProperty(SmallWidthProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 物料名称
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("物料名称")]
	    public static readonly CYVIVO.Domain.Property<string> ItemNameProperty = CYVIVO.Domain.P<SuperToBigGood>.Register(e => e.ItemName); 
	
	    /// <summary>
	    /// 物料名称
	    /// </summary>
		public string ItemName
	    {
	        get
	        {
	            return this.GetProperty(ItemNameProperty);
	        }
	        set
	        {
	            this.SetProperty(ItemNameProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 大卷卷长
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("大卷卷长")]
	    public static readonly CYVIVO.Domain.Property<decimal> BigLongProperty = CYVIVO.Domain.P<SuperToBigGood>.Register(e => e.BigLong); 
	
	    /// <summary>
	    /// 大卷卷长
	    /// </summary>
		public decimal BigLong
	    {
	        get
	        {
	            // Big-roll length and width are required but are not part of the uniqueness key.
	            // Two rules with the same small-roll values but different big-roll values
	            // therefore still clash.
	            return this.GetProperty(BigLongProperty);
	        }
	        set
	        {
	            this.SetProperty(BigLongProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 大卷幅宽
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("大卷幅宽")]
	    public static readonly CYVIVO.Domain.Property<decimal> BigWidthProperty = CYVIVO.Domain.P<SuperToBigGood>.Register(e => e.BigWidth); 
	
	    /// <summary>
	    /// 大卷幅宽
	    /// </summary>
		public decimal BigWidth
	    {
	        get
	        {
	            return this.GetProperty(BigWidthProperty);
	        }
	        set
	        {
	            this.SetProperty(BigWidthProperty, value);
	        }
	    }
	          #endregion //属性定义
	}
}


namespace CYVIVO.MES.SuperToBigGoods
{
	internal class SuperToBigGoodConfig: CYVIVO.MetaModel.EntityConfig<SuperToBigGood>
	{                                              
		 protected override void ConfigMeta()
	    {
	        Meta.MapTable("Super_To_BigGood").MapAllProperties()
				.EnablePhantoms();
	    }
			
	    protected override void AddValidations(IValidationDeclarer rules)
	    {
	        // Each of the five properties gets its own RequiredRule.
	        rules.Add(SuperToBigGood.SmallLongProperty, new RequiredRule());
	        rules.Add(SuperToBigGood.SmallWidthProperty, new RequiredRule());
	        rules.Add(SuperToBigGood.ItemNameProperty, new RequiredRule());
	        rules.Add(SuperToBigGood.BigLongProperty, new RequiredRule());
	        rules.Add(SuperToBigGood.BigWidthProperty, new RequiredRule());
	        // Uniqueness is checked on the combination, not on each field alone. For example, if a
	        // rule with small length 50, width 2 and item A already exists, another 50/2/A is
	        // rejected with this message, while 50/4/A is accepted.
	        rules.AddRule(new NotDuplicateRule() { Properties = { SuperToBigGood.SmallLongProperty, SuperToBigGood.SmallWidthProperty, SuperToBigGood.ItemNameProperty }, MessageBuilder = e => "小卷卷长+小卷幅宽+物料名称不能重复添加".L10N()});
	
	        // The base rules are added after this entity's own rules.
	        base.AddValidations(rules);
	    }
	}
}
