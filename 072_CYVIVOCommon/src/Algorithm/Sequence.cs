/*
 * Counter entity that sets SequenceBase rows apart by a string Key. It is mapped to table
 * SEQ_NORMAL with indexed Key and DetailId columns, phantoms and a timestamp.
 */
using CYVIVO.MetaModel;
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;

namespace CYVIVO.Common.Algorithm
{
    /// <summary>
    /// 普通序列
    /// </summary>
    [Serializable, RootEntity, Label("普通序列日志")]
    public class Sequence : SequenceBase
    {
        [Label("序列主键")]
        public static readonly Property<String> KeyProperty = P<Sequence>.Register(e => e.Key);

        public String Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }
    }

    internal class Sequence_Config : EntityConfig<Sequence>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SEQ_NORMAL").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.EnableTimeStamp();

            Meta.Property(Sequence.KeyProperty).ColumnMeta.HasIndex();
            Meta.Property(SequenceBase.DetailIdProperty).ColumnMeta.HasIndex();
        }
    }
    /// <summary>
    /// Rejects two rows with the same DetailId and Key. Along with the re-check under lock in
    /// AlgorithmController.GetSequence, this keeps one counter for each detail and key.
    /// </summary>
    public class SequenceNotDuplicateRule : NotDuplicateRule<Sequence>
    {
        public SequenceNotDuplicateRule()
        {
            this.Properties.Add(SequenceBase.DetailIdProperty);
            this.Properties.Add(Sequence.KeyProperty);
        }
    }
}
