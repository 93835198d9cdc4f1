/*
 * Holds a record model as a list of records, each a list of field value strings, and can check it
 * against a schema when it is built. Validation works at two levels that mirror each other, first
 * for records within the model and then for fields within each record. At each level, the total
 * count is first checked against the Index, Min and Max of the last schema entry. Then every
 * schema entry's first Min occurrences are checked, plus every remaining position when the entry
 * is variable. Each field value is finally tested with Normalize. All failures surface as
 * InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EvteNex.ClientInterface.Data.Record.Schema;

namespace EvteNex.ClientInterface.Data.Record.Model
{
    internal sealed class RecordModel : AbstractRecordModel
    {
        private readonly List<List<string>> model;
        /// <summary>
        /// The constructor stores the caller's list itself, not a copy, so later changes to that
        /// list show through this property.
        /// </summary>
        protected override List<List<string>> Model { get { return model; } }

        public RecordModel(ISchema schema, List<List<string>> model, bool validate)
            : base(schema)
        {
            if (validate)
            {
                // Validation casts the schema to the concrete Schema.Schema, so another ISchema
                // implementation fails with InvalidCastException; without validate the cast never
                // happens.
                ValidateModel((Schema.Schema)schema, model);
            }
            this.model = model;
        }

        private void ValidateModel(Schema.Schema schema, List<List<string>> model)
        {
            int recordsInModel = model.Count;
            IRecord recordSchema = schema.LastRecord;
            int recordSchemaMax = recordSchema.Max;
            int recordSchemaIndex = ((Schema.Record)recordSchema).Index;
            // A Max of -1 means no upper bound. Example: a last record with Index 2, Min 1 and Max
            // 3 accepts 3 to 5 records; 6 is too many and 2 is too few.
            if (recordSchemaMax != -1 && recordsInModel > recordSchemaIndex + recordSchemaMax)
            {
                throw new InvalidDataException("Too many occurrences of record '" + recordSchema.Name + "'.");
            }
            else if (recordsInModel < recordSchemaIndex + recordSchema.Min)
            {
                throw new InvalidDataException("Too few record occurrences.");
            }

            foreach (IRecord iRecordSchema in schema.Records)
            {
                Schema.Record schemaRecord = (Schema.Record)iRecordSchema;

                int recordFirstIndex = schemaRecord.Index;
                int recordMinOccurs = schemaRecord.Min;
                for (int i = recordFirstIndex; i < recordFirstIndex + recordMinOccurs; i++)
                {
                    // The occurrence number passed on is relative to this record's first position,
                    // so error messages count from 0 for each schema record.
                    ValidateRecord(schemaRecord, i - recordFirstIndex, model[i]);
                }
                // If variable, iterate over any further values in the list.
                if (schemaRecord.IsVariable)
                {
                    // This runs from past the mandatory occurrences to the end of the whole model,
                    // not just this record's own range.
                    for (int i = recordFirstIndex + recordMinOccurs; i < recordsInModel; i++)
                    {
                        int schemaIndex = i - recordFirstIndex;
                        ValidateRecord(schemaRecord, schemaIndex, model[i]);
                    }
                }
            }
        }

        private void ValidateRecord(Schema.Record schemaRecord, int recordIndex, List<string> record)
        {
            int fieldsInRecord = record.Count;
            IField fieldSchema = schemaRecord.LastField;
            int fieldValuesMax = fieldSchema.Max;
            int fieldFromIndex = ((Field)fieldSchema).Index;
            // This is the same bound check as for records, applied to the last field of this
            // record, with -1 again meaning unbounded.
            if (fieldValuesMax != -1 && fieldsInRecord > fieldFromIndex + fieldValuesMax)
            {
                throw new InvalidDataException(String.Format("Too many occurrences of field '{0}({1}).{2}'.", schemaRecord.Name, recordIndex, fieldSchema.Name));
            }
            else if (fieldsInRecord < fieldFromIndex + fieldSchema.Min)
            {
                throw new InvalidDataException(String.Format("Too few field occurrences in record '{0}({1})'.", schemaRecord.Name, recordIndex));
            }

            foreach (IField iFieldSchema in schemaRecord.Fields)
            {
                Field schemaField = (Field)iFieldSchema;

                int fieldFirstIndex = schemaField.Index;
                int fieldMinOccurs = schemaField.Min;
                for (int i = fieldFirstIndex; i < fieldFirstIndex + fieldMinOccurs; i++)
                {
                    ValidateField(schemaRecord, recordIndex, schemaField, i - fieldFirstIndex, record[i]);
                }
                // If variable, iterate over any further values in the list.
                if (schemaField.IsVariable)
                {
                    for (int i = fieldFirstIndex + fieldMinOccurs; i < fieldsInRecord; i++)
                    {
                        int index = i - fieldFirstIndex;
                        ValidateField(schemaRecord, recordIndex, schemaField, index, record[i]);
                    }
                }
            }
        }

        private void ValidateField(Schema.Record schemaRecord, int recordIndex, Field schemaField, int index, string value)
        {
            try
            {
                // The normalized result is discarded; the call serves only to detect a
                // SchemaViolationException.
                schemaField.Normalize(value);
            }
            catch (SchemaViolationException)
            {
                // The message names the value as record(occurrence).field(occurrence), both
                // counted from 0.
                throw new InvalidDataException(String.Format("Invalid value for field '{0}({1}).{2}({3})'.", schemaRecord.Name, recordIndex, schemaField.Name, index));
            }
        }
    }
}
