/*
 * Builds a Record from named fields described by IMRecord metadata, holding each field's current
 * value in a dictionary keyed by name. The constructor and Reset seed that dictionary from the
 * metadata's string children: repeating fields get a list of their minimum number of values,
 * variable fields get null, and the rest get a default. Set and Add look up the field metadata,
 * parse each value through it unless it equals the configured empty-field value, and enforce the
 * multiplicity limits. Build flattens the dictionary into one string list, expanding repeating
 * lists and leaving out null entries.
 */
namespace EvteNex.ClientInterface.Client.Content
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EvteNex.ClientInterface.Client.Content.Metadata;
    using EvteNex.ClientInterface.Client.Content.Metadata.Record;

    /// <summary>
    /// A Record builder that enables a record to be built from constituent fields, using
    /// supplied <see cref="IMRecord"/> metadata in order to correctly encode and validate
    /// field entries.
    /// </summary>
#pragma warning disable CS0618 // Type or member retaining obsolescence for internal use
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release and will be removed in a future release. Equivalent record based data manipulation can be achieved using the RECORD_V2 data type.", error: false)]
    internal class RecordStructuredBuilder : IRecordStructuredBuilder
#pragma warning restore CS0618
    {
        /// <summary>
        /// Value used to represent an empty field
        /// </summary>
        private string _theEmptyFieldValue = "";

        /// <summary>
        /// The structured record metadata in use.
        /// </summary>
        private readonly IMRecord theMetadata;

        /// <summary>
        /// Create a builder for fields in a record.
        /// </summary>
        /// <param name="metadata">The structured record metadata in use.</param>
        public RecordStructuredBuilder(IMRecord metadata)
            : this(metadata, false)
        {
        }

        /// <summary>
        /// The field values being built up, keyed by field name.
        /// </summary>
        private readonly Dictionary<string, object> theFields = new Dictionary<string, object>();
        /// <summary>
        /// In delta mode every seeded value is an empty string instead of the metadata default.
        /// </summary>
        private readonly bool isDeltaBuilder;

        public RecordStructuredBuilder(IMRecord metadata, bool delta)
        {
            if (metadata == null)
            {
                throw new ArgumentException("Null record metadata.");
            }
            theMetadata = metadata;
            isDeltaBuilder = delta;
            InitialiseToDefaults();
        }

        /// <see cref="IStructuredBuilder{T}.Set(string, object[])"/>
        public IRecordStructuredBuilder Set(string name, params object[] values)
        {
            return Set(name, values.ToList());
        }

        /// <see cref="IStructuredBuilder{T}.Set(string, ICollection{object})"/>
        public IRecordStructuredBuilder Set(string name, ICollection<object> values)
        {
            var fieldMetadata = GetFieldMetadata(name);
            // For a repeating field Set passes no base values, so the new values replace the whole
            // list and the minimum count is checked.
            if (fieldMetadata.Multiplicity.IsRepeating)
            {
                SetRepeatingFieldValue(fieldMetadata, null, values);
            }
            else
            {
                SetSingleFieldValue(fieldMetadata, values);
            }
            return this;
        }

        /// <see cref="IStructuredBuilder{T}.Add(string, object[])"/>
        public IRecordStructuredBuilder Add(string name, params object[] values)
        {
            return Add(name, values.ToList());
        }

        /// <see cref="IStructuredBuilder{T}.Add(string, ICollection{object})"/>
        public IRecordStructuredBuilder Add(string name, ICollection<object> values)
        {
            var fieldMetadata = GetFieldMetadata(name);
            if (fieldMetadata.Multiplicity.IsRepeating)
            {
                // The current list is the base, so new values are appended; on a single field Add
                // behaves exactly like Set.
                SetRepeatingFieldValue(fieldMetadata, (List<String>)theFields[name], values);
            }
            else
            {
                SetSingleFieldValue(fieldMetadata, values);
            }
            return this;
        }

        /// <see cref="IStructuredBuilder{T}.Set(string, int, object)"/>
        public IRecordStructuredBuilder Set(string name, int index, object value)
        {
            var fieldMetadata = GetFieldMetadata(name);
            // Indexed Set only works on repeating fields and replaces an existing entry, so the
            // index must already exist in the list.
            if (!fieldMetadata.Multiplicity.IsRepeating)
            {
                throw new MetadataViolationException(string.Format("Field '{0}' is not a repeating field.", name));
            }
            string valueToSet;

            // A value equal to the empty-field value is stored as is when the metadata allows
            // empties; everything else goes through Parse.
            if (fieldMetadata.AllowsEmpty && _theEmptyFieldValue.Equals(value))
            {
                valueToSet = _theEmptyFieldValue;
            }
            else
            {
                valueToSet = (string)fieldMetadata.Parse(value);
            }
            ((List<string>)theFields[name])[index] = valueToSet;
            return this;
        }

        /// <see cref="IStructuredBuilder{T}.EmptyFieldValue(string)"/>
        public IRecordStructuredBuilder EmptyFieldValue(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            // The new value affects later Set and Add calls only; values already stored are not
            // rewritten, and Reset does not restore it.
            _theEmptyFieldValue = value;
            return this;
        }

        /// <see cref="IStructuredBuilder{T}.Reset"/>
        public IRecordStructuredBuilder Reset()
        {
            // Reset overwrites each seeded key with fresh defaults, so values set earlier on those
            // fields are lost.
            InitialiseToDefaults();
            return this;
        }

        /// <see cref="IStructuredBuilder{T}.Build"/>
        public IRecord Build()
        {
            var fields = new List<string>();
            // Each value is a string, a list of strings for a repeating field, or null. Example:
            // values "x" and ["a","b"] contribute the three fields x, a and b to the record.
            foreach (var fieldValue in theFields.Values)
            {
                var s = fieldValue as string;
                // A null value from an unset optional field is absent from the record.
                if (s != null)
                {
                    fields.Add(s);
                }
                else if (fieldValue != null)
                {
                    fields.AddRange((List<string>)fieldValue);
                }
            }
            return new Record(fields);
        }

        /// <summary>
        /// Set a single field value in the builder. The field value is updated or
        /// replaced, not added.
        /// </summary>
        /// <param name="metadata">The field metadata.</param>
        /// <param name="values">The value or values that the field is to become.</param>
        private void SetSingleFieldValue(MString metadata, ICollection<object> values)
        {
            string value;
            if (values == null || values.Count == 0)
            {
                // With no values, an optional single field becomes null and drops out of Build,
                // while a required one takes whatever Parse returns for null.
                if (metadata.Multiplicity.IsSingleOptional)
                {
                    value = null;
                }
                else
                {
                    value = metadata.Parse(null) as string;
                }
            }
            else if (values.Count == 1)
            {
                var obj = values.FirstOrDefault();
                if (metadata.AllowsEmpty && _theEmptyFieldValue.Equals(obj))
                {
                    value = _theEmptyFieldValue;
                }
                else
                {
                    value = metadata.Parse(obj) as string;
                }
            }
            else
            {
                // Two or more values for a single field are rejected instead of keeping one.
                throw new MetadataViolationException(string.Format("Too many values for single field '{0}'.", metadata.Name));
            }
            theFields[metadata.Name] = value;
        }

        private void SetRepeatingFieldValue(MString metadata, IEnumerable<string> baseValues, ICollection<object> values)
        {
            var multiplicity = metadata.Multiplicity;
            if (values == null || values.Count == 0)
            {
                // Empty values with no base list reset the field to its initial values; with a
                // base list, as from Add, the field is left unchanged.
                if (baseValues == null)
                {
                    theFields[metadata.Name] = InitialValues(metadata);
                }
            }
            else
            {
                List<string> fieldValues;
                if (baseValues != null)
                {
                    fieldValues = new List<string>(baseValues);
                    fieldValues.AddRange(PopulateList(metadata, values));
                }
                else
                {
                    fieldValues = PopulateList(metadata, values);
                    // The minimum is checked only when replacing; Add appends to a list that was
                    // seeded at the minimum and only grows. Example: minimum 2 with Set(name, "a")
                    // throws.
                    if (fieldValues.Count < multiplicity.Minimum)
                    {
                        throw new MetadataViolationException(string.Format("Minimum of {0} values required for '{1}'.", multiplicity.Minimum, metadata.Name));
                    }
                }
                // The maximum applies to the combined list. Example: maximum 3, a current list of
                // two values and Add with two more gives four values and throws.
                if (multiplicity.HasMaximum && fieldValues.Count > multiplicity.Maximum)
                {
                    throw new MetadataViolationException(string.Format("Maximum of {0} values allowed for '{1}'.",  multiplicity.Maximum, metadata.Name));
                }
                // The dictionary is written only after both limit checks, so the field keeps its
                // previous value when either check throws.
                theFields[metadata.Name] = fieldValues;
            }
        }

        /// <summary>
        /// Get a field from the metadata.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <returns>The field in the metadata for the field supplied.</returns>
        private MString GetFieldMetadata(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Null or empty field name.");
            }
            // A name that is unknown or whose field metadata is not an MString is rejected the
            // same way.
            var field = theMetadata.GetField(name) as MString;
            if (field == null)
            {
                throw new MetadataViolationException(string.Format("Field name '{0}' not known.", name));
            }
            return field;
        }

        /// <summary>
        /// Initialise the field values to their default values.
        /// </summary>
        private void InitialiseToDefaults()
        {
            foreach (var child in theMetadata.ChildNodes)
            {
                // Children that are not IMString are not seeded here.
                var fieldMetadata = child as IMString;
                if (fieldMetadata != null)
                {
                    var fieldName = fieldMetadata.Name;
                    var multiplicity = fieldMetadata.Multiplicity;
                    if (multiplicity.IsRepeating)
                    {
                        theFields[fieldName] = InitialValues(fieldMetadata);
                    }
                    else if (multiplicity.IsVariable)
                    {
                        // Variable fields start as null, so Build omits them until a value is set.
                        theFields[fieldName] = null;
                    }
                    else
                    {
                        theFields[fieldName] = isDeltaBuilder ? "" : fieldMetadata.DefaultValue;
                    }
                }
            }
        }

        private List<string> InitialValues(IMString metadata)
        {
            var min = metadata.Multiplicity.Minimum;
            // Example: minimum 2 with default "0" yields ["0","0"], or ["",""] for a delta
            // builder; minimum 0 yields an empty list.
            var val = isDeltaBuilder ? "" : metadata.DefaultValue;
            var initialValues = new List<string>(min);
            for (var i = 0; i < min; i++)
            {
                initialValues.Add(val);
            }
            return initialValues;
        }

        private List<string> PopulateList(MString metadata, ICollection<object> values)
        {
            var fieldValues = new List<string>(values.Count);
            foreach (var v in values)
            {
                string val;
                // Each value is checked on its own, so a mix of the empty-field value and 5 stores
                // the empty-field value unchanged and the parsed form of 5.
                if (metadata.AllowsEmpty && _theEmptyFieldValue.Equals(v))
                {
                    val = _theEmptyFieldValue;
                }
                else
                {
                    val = metadata.Parse(v) as string;
                }
                fieldValues.Add(val);
            }
            return fieldValues;
        }
    }
}
