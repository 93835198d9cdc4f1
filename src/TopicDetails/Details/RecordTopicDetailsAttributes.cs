/*
 * Record topic attributes: the shared base attributes plus a settable empty field value, which is
 * included in equality, hashing and the text form.
 */
namespace EvteNex.ClientInterface.TopicDetails.Details
{

    using System;
    using System.ComponentModel;
    using System.Text;
    using EvteNex.ClientInterface.Client.Topics;

    internal sealed class RecordTopicDetailsAttributes : TopicDetailsAttributes, IRecordTopicDetailsAttributes
    {
        private String theEmptyFieldValue;

        public RecordTopicDetailsAttributes(IRecordTopicDetailsAttributes attributes)
            : base(attributes)
        {
            // Copies the empty field value from any IRecordTopicDetailsAttributes implementation.
            theEmptyFieldValue = attributes.EmptyFieldValue;
        }

        public RecordTopicDetailsAttributes(BaseAttributes baseAttributes, String emptyFieldValue)
            : base(baseAttributes) => theEmptyFieldValue = emptyFieldValue;

        public String EmptyFieldValue
        {
            get => theEmptyFieldValue;
            // Unlike the builder's setter, this one accepts null.
            set => theEmptyFieldValue = value;
        }

        private Boolean Equals(RecordTopicDetailsAttributes other)
        {
            // String.Equals compares ordinally and treats two nulls as equal.
            return base.Equals(other) && String.Equals(theEmptyFieldValue, other.theEmptyFieldValue);
        }

        public override Boolean Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The class is sealed, so only exact RecordTopicDetailsAttributes instances can
            // compare equal.
            return obj is RecordTopicDetailsAttributes && Equals((RecordTopicDetailsAttributes) obj);
        }

        public override int GetHashCode()
        {
            // Combines the base hash with the empty field value, covering the fields that Equals
            // compares.
            return HashCode.Calculate(base.GetHashCode(), theEmptyFieldValue);
        }

        [Localizable(false)]
        protected override void AppendToString(StringBuilder sb)
        {
            // Contributes the empty field value to the text form, after a comma separator.
            sb.AppendFormat(", Empty Field Value={0}", EmptyFieldValue);
        }
    }
}
