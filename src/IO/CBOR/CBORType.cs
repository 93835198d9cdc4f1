namespace EvteNex.ClientInterface.IO.CBOR
{
    /// <summary>
    /// An abstract representation of a type that is extracted from the CBOR format. 
    /// Instances are compared by reference.
    /// </summary>
    public sealed class CBORType
    {
        // Allows switch statements to use whichever form they need.
        private enum CBORTypeID
        {
            ValueNull = 0,
            ValueFalse = 1,
            ValueTrue = 2,
            ValueInteger = 16,
            ValueFloat = 17,
            ByteSequence = 32,
            ValueString = 33,
            FieldName = 35,
            ArrayStart = 48,
            ArrayEnd = 63,
            ObjectStart = 64,
            ObjectEnd = 79
        }

        /// <summary>
        /// Identifies the following value as a JSON null.
        /// </summary>
        /// <seealso cref="CBORWriter.WriteNull()" />
        public static readonly CBORType VALUE_NULL = new CBORType(CBORTypeID.ValueNull);

        /// <summary>
        /// Identifies the following value as a JSON false.
        /// </summary>
        /// <seealso cref="CBORWriter.Write(bool)" />
        public static readonly CBORType VALUE_FALSE = new CBORType(CBORTypeID.ValueFalse);

        /// <summary>
        /// Identifies the following value as a JSON true.
        /// </summary>
        /// <seealso cref="CBORWriter.Write(bool)" />
        public static readonly CBORType VALUE_TRUE = new CBORType(CBORTypeID.ValueTrue);

        /// <summary>
        /// Identifies the following value as a JSON number that can be encoded as an integer value.
        /// </summary>
        /// <seealso cref="IO.CBOR.CBORWriter.Write(long)" />
        /// <seealso cref="IO.CBOR.CBORReader.GetInteger()" />
        public static readonly CBORType VALUE_INTEGER = new CBORType(CBORTypeID.ValueInteger);

        /// <summary>
        /// Identifies the following value as a JSON number that can only be encoded as a floating point value.
        /// </summary>
        /// <seealso cref="IO.CBOR.CBORWriter.Write(double)" />
        /// <seealso cref="IO.CBOR.CBORReader.GetFloatingPoint()" />
        public static readonly CBORType VALUE_FLOAT = new CBORType(CBORTypeID.ValueFloat);

        /// <summary>
        /// Identifies the following value as a CBOR sequence of bytes. The sequence may have a fixed length or be of an indefinite length.
        /// </summary>
        /// <seealso cref="CBORWriter.WriteIndefiniteBytes()" />
        /// <seealso cref="CBORWriter.Write(byte[],int,int)" />
        /// <seealso cref="CBORReader.GetBytes()" />
        public static readonly CBORType BYTE_SEQUENCE = new CBORType(CBORTypeID.ByteSequence);

        /// <summary>
        /// Identifies the following value as a CBOR sequence of UTF-8 encoded characters. The sequence may have a fixed length or be of an indefinite length.
        /// </summary>
        /// <seealso cref="CBORWriter.WriteIndefiniteString()" />
        /// <seealso cref="CBORWriter.Write(string)" />
        /// <seealso cref="CBORReader.GetString()" />
        public static readonly CBORType VALUE_STRING = new CBORType(CBORTypeID.ValueString);

        /// <summary>
        /// Identifies the following value or sequence as an object field name.
        /// </summary>
        public static readonly CBORType FIELD_NAME = new CBORType(CBORTypeID.FieldName);

        /// <summary>
        /// Identifies the following sequence of values as the start of a JSON array (enclosed by square brackets). They are assumed to continue until terminated by <code>ARRAY_END</code>.
        /// </summary>
        /// <seealso cref="CBORWriter.WriteArray()" />
        /// <seealso cref="CBORWriter.WriteArray(int)" />
        /// <seealso cref="ARRAY_END" />
        public static readonly CBORType ARRAY_START = new CBORType(CBORTypeID.ArrayStart);

        /// <summary>
        /// Identifies the end of an array sequence. This can either artificially signal the end of a fixed
        /// length array or come from an indefinite length sequence.
        /// </summary>
        /// <seealso cref="CBORWriter.WriteArray()" />
        /// <seealso cref="CBORWriter.WriteArray(int)" />
        /// <seealso cref="ARRAY_START" />
        public static readonly CBORType ARRAY_END = new CBORType(CBORTypeID.ArrayEnd);

        /// <summary>
        /// Identifies the following sequence of fields as a JSON object (enclosed by curly brackets). 
        /// They are assumed to continue until terminated by <code>OBJECT_END</code>.
        /// </summary>
        /// <seealso cref="CBORWriter.WriteObject()" />
        /// <seealso cref="CBORWriter.WriteObject(int)" />
        /// <seealso cref="OBJECT_END" />
        public static readonly CBORType OBJECT_START = new CBORType(CBORTypeID.ObjectStart);

        /// <summary>
        /// Identifies the end of an object sequence. This can either artificially signal the end of a fixed
        /// length object or come from an indefinite length sequence.
        /// </summary>
        /// <seealso cref="CBORWriter.WriteObject()" />
        /// <seealso cref="CBORWriter.WriteObject(int)" />
        /// <seealso cref="OBJECT_START" />
        public static readonly CBORType OBJECT_END = new CBORType(CBORTypeID.ObjectEnd);

        /// <summary>
        /// The flags are fixed when each static instance is built. No other instances can be
        /// created because the constructor is private.
        /// </summary>
        public bool IsNumeric { get; private set; }
        public bool IsSequence { get; private set; }
        public bool IsStructureStart { get; private set; }
        public bool IsStructureEnd { get; private set; }
        public bool IsBoolean { get; private set; }

        private CBORType(CBORTypeID id)
        {
            IsNumeric = (id == CBORTypeID.ValueInteger || id == CBORTypeID.ValueFloat);
            // FIELD_NAME counts as a sequence, so the getters that accept sequences also accept a
            // field-name token.
            IsSequence = (id == CBORTypeID.FieldName || id == CBORTypeID.ValueString || id == CBORTypeID.ByteSequence);
            IsStructureStart = (id == CBORTypeID.ArrayStart || id == CBORTypeID.ObjectStart);
            IsStructureEnd = (id == CBORTypeID.ArrayEnd || id == CBORTypeID.ObjectEnd);
            IsBoolean = (id == CBORTypeID.ValueTrue || id == CBORTypeID.ValueFalse);
        }
    }
}
