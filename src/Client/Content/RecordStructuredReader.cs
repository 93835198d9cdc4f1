/*
 * Reads a record's string fields by the names that group metadata gives them. The constructor
 * checks its arguments, then walks the metadata's string children in order. It matches each child
 * to the next unused field or run of fields, validates each value, and stores it by name in a
 * dictionary: a List of strings for repeating fields, otherwise a string or null. All checking
 * happens during construction, so Get and GetValues only look values up through GetField and adapt
 * them to single-value or list form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using EvteNex.ClientInterface.Client.Content.Metadata;
using EvteNex.ClientInterface.Client.Content.Metadata.Record;
using EvteNex.ClientInterface.Utils;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Content {

    /// <summary>
    /// IStructuredReader for RecordContent.
    /// </summary>
    [Obsolete("Since 6.0. RECORD topics are deprecated at this release " +
              "and will be removed in a future release. " +
              "Equivalent record based data manipulation can be achieved using " +
              "the RECORD_V2 data type.")]
    internal class RecordStructuredReader : IStructuredReader {
        /// <summary>
        /// Construct a RecordStructuredReader given the IRecord the data is contained within
        /// and the metadata for the record.
        /// </summary>
        /// @param record
        ///     Record the data is contained within.
        /// @param metadata
        ///     Metadata that described the record.
        public RecordStructuredReader(IRecord record, IMRecord metadata) 
          : this(record, metadata, "") { }
    
        /// <summary>
        /// Construct a RecordStructuredReader given the IRecord the data is contained within
        /// and the metadata for the record.
        /// </summary>
        /// @param record
        ///     Record the data is contained within.
        /// @param metadata
        ///     Metadata that described the record.
        /// @param emptyFieldValue
        ///     The string value which denote an empty field.
        public RecordStructuredReader(IRecord record,
                IMGroup metadata, string emptyFieldValue) {
            // Arguments are checked first so that InitialiseToFields can use the record and
            // metadata without further null tests.
            if (record == null) {
                throw new ArgumentNullException("record");
            } 
            if (metadata == null) {
                throw new ArgumentNullException("metadata");
            }
    
            if (emptyFieldValue == null) {
                throw new ArgumentNullException("emptyFieldValue");
            }
    
            // Overwrites the field's default marker; the two-argument constructor passes an empty
            // string, so empty-field detection then matches only the empty string.
            _theEmptyFieldValue = emptyFieldValue;

            // The fields are copied into a list because parsing indexes them by position and needs
            // their count up front.
            InitialiseToFields(metadata, record.Fields.ToList());
        }
    
        ///<inheritdoc/>
        public string Get(string name) {
            object fieldValue = GetField(name);

            // A string, or null for an optional field with no value, is returned as is; anything
            // else is a repeating field's List, which needs the indexed overload.
            if(fieldValue is string || fieldValue == null) {
                return fieldValue as string;
            } else {
                throw new MetadataViolationException(
                        string.Format(
                            "Field '{0}' is defined as a repeating field in the metadata and "
                            + "therefore must be accessed with an index.",
                            name));
            }
        }
    
        ///<inheritdoc/>
        public string Get(string name, int index) {
            object fieldValue = GetField(name);
            List<string> fieldValues = fieldValue as List<string>;

            // For a repeating field the index goes straight to the list, so an out-of-range index
            // throws ArgumentOutOfRangeException rather than a metadata violation.
            if(fieldValues != null) {
                return fieldValues[index];
            } else {
                // A non-repeating field accepts only index 0, treating its value as a one-element
                // sequence, so Get(name, 0) returns the same as Get(name).
                if(index == 0) {
                    return fieldValue as string;
                } else {
                    throw new MetadataViolationException(
                            string.Format(
                                "Field '{0}' is not defined as a repeating field in the "
                                + "metadata and therefore may not be accessed with an index.",
                                name));
                }
            }
        }
    
        ///<inheritdoc/>
        public List<string> GetValues(string name) {
            object fieldValue = GetField(name);

            // A null value, meaning an optional field with no value, yields an empty list rather
            // than a list holding null.
            if(fieldValue == null) {
                return new List<string>();
            } else if(fieldValue is IList) {
                // Returns a new list so callers can't change the stored values.
                return new List<string>(fieldValue as List<string>);
            } else {
                return new List<string>(new List<string>().SingletonList(fieldValue as string));
            }
        }
    
        // Set the fields in this object based upon the metadata.
        private void InitialiseToFields(IMGroup metadata, List<string> fields) {
            // Position of the next unused field in the record; each metadata node advances it by
            // the number of fields it takes.
            int fieldIndex = 0;
            int fieldsSize = fields.Count;
            // Running total of the minimum occurrences of every node seen so far, compared with
            // the field count so that a short record fails early.
            int requiredFieldsCount = 0;
            // Children that are not MString become null through the as cast and are skipped below,
            // so only string nodes take fields.
            List<MString> fieldChildren = metadata.ChildNodes.Select(fieldNode =>
                    fieldNode as MString).ToList();

            foreach (MString mField in fieldChildren) {
                if(mField == null) {
                    continue;
                }
    
                string fieldName = mField.Name;
                Multiplicity multiplicity = mField.Multiplicity;
                requiredFieldsCount += multiplicity.Minimum;
    
                // The check is cumulative: with 3 fields and nodes whose minimums are 1, 1 and 2,
                // the total reaches 4 at the third node, and the record is rejected before that
                // node is read.
                if (fieldsSize < requiredFieldsCount) {
                    throw new MetadataViolationException(
                        string.Format(
                                "Fields in record exhausted processing '{0}' as {1} "
                                + "fields received when metadata requires {2}.",
                                fieldName, fieldsSize, requiredFieldsCount));
                }

                // A repeating node may take several fields, so the helper returns the new position
                // rather than the loop adding one.
                if (multiplicity.IsRepeating) {
                    fieldIndex = ProcessRepeatingField(mField, multiplicity,
                            fieldIndex, fields);
                } else {
                    // A fixed node is always read, and a missing field then shows up as
                    // ArgumentOutOfRangeException from the list index; an optional single node is
                    // read only while fields remain.
                    if (multiplicity.IsFixed || fieldIndex < fieldsSize) {
                        try {
                            // Dictionary.Add throws ArgumentException if two metadata nodes share
                            // a name.
                            theFields.Add(fieldName,
                                    ProcessFieldValue(fields[fieldIndex], mField));
                        } catch (MetadataViolationException e) {
                            // Rewraps the parse failure with the field name and its position so
                            // the message shows which field was bad.
                            throw new MetadataViolationException(
                                string.Format(
                                    "Unable to parse field '{0}' at index {1} in record: {2}",
                                    fieldName, fieldIndex, e.Message));
                        } catch (ArgumentOutOfRangeException) {
                            throw new MetadataViolationException(
                                string.Format("Mandatory field '{0}' not found in record.",
                                    fieldName));
                        }
    
                        fieldIndex++;
                    } else {
                        // An optional field with no record field left is stored as null so lookups
                        // by name still succeed; fieldIndex still advances and can pass the field
                        // count, which the final check tolerates.
                        theFields.Add(fieldName, null);
                        fieldIndex++;
                    }
                }
    
            }

            // Fields left over once every node has taken its share mean the record has more fields
            // than the metadata describes; for example, 5 fields against two single nodes ends
            // with fieldIndex 2 and is rejected.
            if (fieldsSize > fieldIndex) {
                throw new MetadataViolationException(
                    string.Format("{0} fields in record when metadata allows only {1}.",
                            fieldsSize, fieldIndex));
            }
        }
    
        // Process the value given to check and transform according to the node description.
        private string ProcessFieldValue(string value, MString metadata) {
            // An empty value is returned without parsing, whatever the metadata's AllowsEmpty
            // setting.
            if(string.Empty.Equals(value)) {
                return value;
            } else if (metadata.AllowsEmpty && _theEmptyFieldValue.Equals(value)) {
                return value;
            } else {
                // Parse returns object, and the cast requires that result to be a string.
                return (string)metadata.Parse(value);
            }
        }
    
        // Process a repeating field.
        private int ProcessRepeatingField(MString mField, IMNodeMultiplicity multiplicity,
                int fieldIndex, IList<string> fields) {
            string fieldName = mField.Name;
            // Works on a local copy of the position and returns it, so the caller's index moves
            // only by what this field used.
            int handlingFieldIndex = fieldIndex;
            List<string> fieldValues = new List<string>();
    
            // The first Minimum occurrences are mandatory; a missing one surfaces as
            // ArgumentOutOfRangeException from the list index and becomes a metadata violation
            // naming that occurrence.
            for (int repeatingFieldLoopIndex = 0; repeatingFieldLoopIndex <
                    multiplicity.Minimum; repeatingFieldLoopIndex++) {
                try {
                    fieldValues.Add(
                            ProcessFieldValue(fields[handlingFieldIndex],mField));
                } catch (MetadataViolationException) {
                    throw new MetadataViolationException(
                        string.Format("Unable to parse field '{0}' ({1}).",
                            fieldName, fieldValues.Count));
                } catch (ArgumentOutOfRangeException) {
                    throw new MetadataViolationException(
                        string.Format("Mandatory occurrence of '{0}' ({1}) not found in record.",
                            fieldName,repeatingFieldLoopIndex));
                }
    
                handlingFieldIndex++;
            }
    
            // Variable nodes then take every remaining field, checking the maximum after each one;
            // with a maximum of 3 and 5 fields left, adding the fourth value raises the error.
            if (multiplicity.IsVariable) {
                for (; handlingFieldIndex < fields.Count; handlingFieldIndex++) {
                    try {
                        fieldValues.Add(
                                ProcessFieldValue(fields[handlingFieldIndex],mField));
                    } catch (MetadataViolationException) {
                        throw new MetadataViolationException(
                            string.Format("Unable to parse field '{0}' ({1}).", fieldName, 
                                fieldValues.Count));
                    }
    
                    // HasMaximum guards this test because an unbounded Maximum is -1, which any
                    // count would exceed.
                    if (multiplicity.HasMaximum &&
                            fieldValues.Count > multiplicity.Maximum) {
                        throw new MetadataViolationException(
                                string.Format(
                                        "Too many entries supplied for final variable " +
                                                "field '{0}' - maximum of {1} permitted.",
                                        fieldName,
                                        multiplicity.Maximum));
                    }
                }
            }
    
            // Indexer assignment rather than Add, so a name already stored is replaced instead of
            // throwing.
            theFields[fieldName] = fieldValues;
            return handlingFieldIndex;
        }
    
        private object GetField(string name) {
            // Null and empty names are rejected with the same message.
            if(string.IsNullOrEmpty(name)) {
                throw new ArgumentException("Null name.");
            }

            object result;

            // A name the metadata does not define is an error, distinct from a known optional
            // field whose stored value is null.
            if (!theFields.TryGetValue(name, out result)) {
                throw new MetadataViolationException(
                        string.Format("No field named '{0}' is defined in the metadata.", name));
            }

            return result;
        }
    
        // Field values by name. Repeating fields hold a List<string> of their values.
        private readonly Dictionary<string, object> theFields =
                new Dictionary<string, object>();
    
        /// <summary>
        /// Default marker for an empty field; both constructors overwrite it, since each reaches
        /// the three-argument one.
        /// </summary>
        private string _theEmptyFieldValue = Constants.EMPTY_FIELD_STRING;
    }
}
