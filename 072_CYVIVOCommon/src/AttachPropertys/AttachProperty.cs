/*
 * Each AttachProperty stores one string value for one owner entity under one
 * AttachPropertyDefinition, which is referenced by id. DisplayValue translates between that stored
 * value and a readable name. It does so only when the definition's PropertyType is ValueSource,
 * matching the definition's value source list by Id when reading and by Name when writing. The
 * generic subclass implements OwnerId as a strong reference to a typed Owner entity. Because the
 * base class declares OwnerId abstractly, code that works only with AttachProperty, such as the
 * controller, can set the owner without knowing its type.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using System.Linq;

namespace CYVIVO.Common.AttachPropertys
{
    [Serializable]
    [RootEntity]
    [DisplayMember("Value")]
    public abstract class AttachProperty : DataEntity
    {
        public static readonly Property<string> ValueProperty = P<AttachProperty>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// Both accessors read AttachPropertyDefinition.PropertyType, so the definition must be set
        /// or loaded first. Example: if the source list holds an entry with Id "A1" and Name "Red"
        /// and Value is "A1", the getter returns "Red". If no entry matches, or the property is not
        /// a ValueSource type, it returns Value unchanged.
        /// </summary>
        public string DisplayValue
        {
            get 
            {
                if (AttachPropertyDefinition.PropertyType == PropertyType.ValueSource)
                {
                    var result = AttachPropertyDefinition.GetAttachValueSourceList(AttachPropertyDefinition.ValueSourceTypeId).OfType<AttachValueSource>().FirstOrDefault(p => p.Id == Value);
                    if (result !=null) return result.Name;
                }
                return Value;
            }
            // A matching Name stores that entry's Id, and any other text is stored as typed.
            // DisplayValue is not a registered property, so both branches raise its change
            // notification by hand.
            set 
            {
                if (AttachPropertyDefinition.PropertyType == PropertyType.ValueSource) 
                {
                    var result = AttachPropertyDefinition.GetAttachValueSourceList(AttachPropertyDefinition.ValueSourceTypeId).OfType<AttachValueSource>().FirstOrDefault(p => p.Name == value);
                    if (result != null) 
                    {
                        this.Value = result.Id;
                        this.OnPropertyChanged("DisplayValue");
                        return;
                    }
                }
                this.Value = value;
                this.OnPropertyChanged("DisplayValue");
            }
        }


        /// <summary>
        /// Abstract here so that callers holding only the base type can assign the owner id.
        /// </summary>
        public abstract double? OwnerId { get; set; }

        public static readonly IRefIdProperty AttachPropertyDefinitionIdProperty = P<AttachProperty>.RegisterRefId(e => e.AttachPropertyDefinitionId, ReferenceType.Weak);
        public double? AttachPropertyDefinitionId
        {
            get { return GetRefNullableId(AttachPropertyDefinitionIdProperty); }
            set { SetRefNullableId(AttachPropertyDefinitionIdProperty, value); }
        }

        public static readonly RefEntityProperty<AttachPropertyDefinition> AttachPropertyDefinitionProperty = P<AttachProperty>.RegisterRef(e => e.AttachPropertyDefinition, AttachPropertyDefinitionIdProperty);
        public AttachPropertyDefinition AttachPropertyDefinition
        {
            get { return GetRefEntity(AttachPropertyDefinitionProperty); }
            set { SetRefEntity(AttachPropertyDefinitionProperty, value); }
        }

        protected AttachProperty() { }
    }

    [Serializable]
    public abstract class AttachProperty<OwnerType> : AttachProperty
        where OwnerType : Entity
    {
        /// <summary>
        /// The owner reference is registered as Strong, while the definition reference above is
        /// Weak.
        /// </summary>
        public static readonly IRefIdProperty OwnerIdProperty = P<AttachProperty<OwnerType>>.RegisterRefId(e => e.OwnerId, ReferenceType.Strong);
        public override double? OwnerId
        {
            get { return GetRefNullableId(OwnerIdProperty); }
            set { SetRefNullableId(OwnerIdProperty, value); }
        }

        public static readonly RefEntityProperty<OwnerType> OwnerProperty = P<AttachProperty<OwnerType>>.RegisterRef(e => e.Owner, OwnerIdProperty);
        public OwnerType Owner
        {
            get { return GetRefEntity(OwnerProperty); }
            set { SetRefEntity(OwnerProperty, value); }
        }

        protected AttachProperty() { }
    }
}
