/*
 * Pulls JSON tokens one at a time out of an in-memory string. Each ReadNext call starts at
 * strIndex and tries the recognisers for brackets, literals, numbers and strings in that order. It
 * stores the decoded value in a field matching the token kind, then checks the separator that must
 * follow and moves strIndex onto the next token. The nested JSONContext records whether reading is
 * at top level, in an array or in an object, and how many values that level holds. These decide
 * whether a field name, a comma or a closing bracket may come next. A parse error is stored and
 * rethrown instead of resuming.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace EvteNex.ClientInterface.IO.JSON
{
    public sealed class JSONReader
    {
        /// <summary>
        /// Nesting is kept on a stack of Context values; because Context is a struct, the push
        /// stores a copy of the parent's type and count, and End brings that copy back.
        /// </summary>
        private sealed class JSONContext
        {
            private readonly Stack<Context> contextStack;

            private Context current;

            public bool IsRoot => current.Type == ContextType.ROOT;

            public bool IsObject => current.Type == ContextType.OBJECT;

            public bool IsArray => current.Type == ContextType.ARRAY;

            /// <summary>
            /// Field names are not counted, so in an object this counts the values, one per pair.
            /// </summary>
            public int Length => current.Length;

            public JSONContext()
            {
                contextStack = new Stack<Context>();
                current = new Context { Type = ContextType.ROOT, Length = 0 };
            }

            private enum ContextType
            {
                ROOT,
                OBJECT,
                ARRAY,
            }

            private struct Context
            {
                public ContextType Type;
                public int Length;
            }

            /// <summary>
            /// At top level nothing is popped and null is returned, which ReadStructure turns into
            /// an error for a stray closing bracket.
            /// </summary>
            public JSONToken? End()
            {
                switch (current.Type)
                {
                    case ContextType.OBJECT:
                        current = contextStack.Pop();
                        return JSONToken.OBJECT_END;
                    case ContextType.ARRAY:
                        current = contextStack.Pop();
                        return JSONToken.ARRAY_END;
                }

                return null;
            }

            /// <summary>
            /// Callers run Next first, so the parent has already counted the new array when its
            /// state is pushed.
            /// </summary>
            public void BeginArray()
            {
                contextStack.Push(current);
                current.Type = ContextType.ARRAY;
                current.Length = 0;
            }

            public void BeginObject()
            {
                contextStack.Push(current);
                current.Type = ContextType.OBJECT;
                current.Length = 0;
            }

            public void Next()
            {
                current.Length++;
            }
        }

        private readonly string strValue;
        private readonly JSONContext context = new JSONContext();

        /// <summary>
        /// Index of the next unread character; it is set to strValue.Length once the input is used
        /// up.
        /// </summary>
        private int strIndex;

        private JSONToken? currentType;
        /// <summary>
        /// Only the field matching currentType holds a meaningful value, and the public accessors
        /// enforce that.
        /// </summary>
        private double floatValue;
        private long integerValue;
        private string stringValue;

        /// <summary>
        /// Reused for every decoded string; GetUnicodeValue appends to it directly.
        /// </summary>
        private StringBuilder stringBuilder = new StringBuilder(capacity: 1024);

        /// <summary>
        /// Stored on the first parse failure and rethrown by later ReadNext calls that still have
        /// input left, so reading does not resume from a half-advanced position.
        /// </summary>
        private InvalidDataException exception;

        /// <summary>
        /// Valid only for numbers that had a fraction or an exponent.
        /// </summary>
        public double DecimalValue
        {
            get
            {
                if (currentType != JSONToken.DECIMAL)
                {
                    throw new InvalidOperationException("Current token is not a decimal type.");
                }
                return floatValue;
            }
        }

        /// <summary>
        /// Valid only for numbers without a fraction or exponent that fit in a long.
        /// </summary>
        public long IntegerValue
        {
            get
            {
                if (currentType != JSONToken.INTEGER)
                {
                    throw new InvalidOperationException("Current token is not an integer type.");
                }
                return integerValue;
            }
        }

        /// <summary>
        /// Also valid after a FIELD_NAME, which shares the same storage.
        /// </summary>
        public string StringValue
        {
            get
            {
                if (currentType != JSONToken.STRING && currentType != JSONToken.FIELD_NAME)
                {
                    throw new InvalidOperationException("Current token is not a string type.");
                }
                return stringValue;
            }
        }

        public JSONToken? CurrentType => currentType;

        public JSONReader(string json)
        {
            if (json == null)
            {
                throw new ArgumentNullException(nameof(json));
            }
            strValue = json;
        }

        /// <summary>
        /// Returns null once all input is consumed, and throws InvalidDataException on malformed
        /// input. Reaching the end inside an unclosed container throws from SkipToValidCharacter,
        /// so a null return follows a complete top-level value or input holding only whitespace.
        /// </summary>
        public JSONToken? ReadNext()
        {
            // Check the index is not beyond the length
            if (strIndex >= strValue.Length)
            {
                currentType = null;
                return currentType;
            }

            // Reset the string value
            stringValue = string.Empty;

            // Skip the initial whitespace
            if (!currentType.HasValue && context.IsRoot && context.Length == 0)
            {
                // Needed only before the first token, because later tokens are positioned by
                // SkipToValidCharacter. Input holding only whitespace ends here with null.
                int skipIndex = SkipWhiteSpace(strIndex);
                if (skipIndex == -1)
                {
                    strIndex = strValue.Length;
                    currentType = null;
                    return currentType;
                }

                strIndex = skipIndex;
            }

            // If there is an exception then return it to the caller and don't continue to try read
            if (exception != null)
            {
                throw exception;
            }

            // Each recogniser returns false when the character cannot start its kind of token.
            // Inside an object, ReadStructure claims every position that is not just after a field
            // name, so a '"' there is read as a name, never as a string value.
            try
            {
                // Try to read a structure. [ ] { }
                if (ReadStructure())
                {
                    return currentType;
                }

                // Try to read a simple value. null, true, false
                if (ReadValue())
                {
                    return currentType;
                }

                // Try to read a number. 123, .3e-7
                if (ReadNumber())
                {
                    return currentType;
                }

                // Try to read a string. "Example"
                if (ReadString())
                {
                    return currentType;
                }
            }
            catch (InvalidDataException ex)
            {
                // Clearing currentType and storing the exception makes later calls with input left
                // rethrow it.
                currentType = null;
                exception = ex;
                throw;
            }

            currentType = null;
            // Reached when no recogniser accepts the character, e.g. a stray letter or a '-'
            // without a digit after it.
            exception = new InvalidDataException($"Invalid character '{strValue[strIndex]}' at {strIndex}.");

            throw exception;
        }

        private bool ReadStructure()
        {
            // Inside an object, every position not directly after a field name must hold '}' or
            // the next field name; this makes names and values alternate.
            if (context.IsObject && currentType != JSONToken.FIELD_NAME)
            {
                if (strValue[strIndex] == '}')
                {
                    currentType = context.End();
                    SkipToValidCharacter(strIndex + 1);
                    return true;
                }

                // Field names are read here, not by ReadNext's string step, so they come back as
                // FIELD_NAME and are not counted as values.
                if (!ReadString(isFieldName: true))
                {
                    throw new InvalidDataException($"Invalid string value at {strIndex}.");
                }
                return true;
            }
            else
            {
                switch (strValue[strIndex])
                {
                    case '[':
                        // The new container counts as one value of its parent, so Next runs before
                        // the new level is pushed.
                        context.Next();
                        context.BeginArray();
                        currentType = JSONToken.ARRAY_START;
                        break;
                    case '{':
                        context.Next();
                        context.BeginObject();
                        currentType = JSONToken.OBJECT_START;
                        break;
                    case ']':
                    case '}':
                        // At top level End returns null, so a closing bracket with nothing open is
                        // rejected.
                        currentType = context.End();
                        if (currentType == null)
                        {
                            throw new InvalidDataException($"Invalid character '{strValue[strIndex]}' at {strIndex}.");
                        }
                        break;
                    default:
                       return false;
                }

                // Moves strIndex past the bracket onto the next token and checks what follows it.
                SkipToValidCharacter(strIndex + 1);
                return true;
            }
        }

        private bool ReadValue()
        {
            int size = 0;
            JSONToken? token = null;
            // The first letter selects the literal; once it matches, any other spelling throws
            // instead of falling through to numbers or strings.
            switch (strValue[strIndex])
            {
                case 'n':
                    // Index strIndex + 3 must exist for the four-letter word, so "nul" making up a
                    // whole 3-character input fails here.
                    if (strIndex + 3 >= strValue.Length)
                    {
                        throw new InvalidDataException("End of string.");
                    }
                    if (strValue[strIndex + 1] == 'u' && strValue[strIndex + 2] == 'l' && strValue[strIndex + 3] == 'l')
                    {
                        size = 4; // Length of 'null'
                        token = JSONToken.VALUE_NULL;
                    }
                    break;
                case 't':
                    if (strIndex + 3 >= strValue.Length)
                    {
                        throw new InvalidDataException("End of string.");
                    }
                    if (strValue[strIndex + 1] == 'r' && strValue[strIndex + 2] == 'u' && strValue[strIndex + 3] == 'e')
                    {
                        size = 4;// Length of 'true'
                        token = JSONToken.VALUE_TRUE;
                    }
                    break;
                case 'f':
                    if (strIndex + 4 >= strValue.Length)
                    {
                        throw new InvalidDataException("End of string.");
                    }
                    if (strValue[strIndex + 1] == 'a' && strValue[strIndex + 2] == 'l' && strValue[strIndex + 3] == 's' && strValue[strIndex + 4] == 'e')
                    {
                        size = 5;// Length of 'false'
                        token = JSONToken.VALUE_FALSE;
                    }
                    break;
                default:
                    return false;
            }

            if (token == null)
            {
                // Quotes as many characters as the literal would have, e.g. 'nope' for input
                // starting nope; the bounds checks above guarantee they exist.
                string value = strValue.Substring(strIndex, length: strValue[strIndex] == 'f' ? 5 : 4);
                throw new InvalidDataException($"Invalid value '{value}' at {strIndex}.");
            }

            context.Next();
            SkipToValidCharacter(strIndex + size);
            currentType = token;

            return true;
        }

        private bool ReadNumber()
        {
            // The integer part, optional fraction and optional exponent are each measured from
            // where the previous one ended, e.g. -0.5e+3 gives 2 + 2 + 3 = 7 characters.
            int sizeNumber = GetNumberLength(strIndex);
            if (sizeNumber == 0)
            {
                return false;
            }

            int sizeFrac = GetFractionLength(strIndex + sizeNumber);
            int sizeExp = GetExponentLength(strIndex + sizeNumber + sizeFrac);
            int size = sizeNumber + sizeFrac + sizeExp;

            if (size == 0)
            {
                return false;
            }

            int startIndex = strIndex;
            // strIndex moves past the number before parsing, so a parse failure below leaves the
            // reader beyond it, and the stored exception then blocks further reading.
            context.Next();
            SkipToValidCharacter(strIndex + size);

            string value = strValue.Substring(startIndex, size);
            // Any fraction or exponent makes the token DECIMAL, so 1e2 and 1.0 become doubles
            // while 100 stays an integer.
            if (sizeFrac != 0 || sizeExp != 0)
            {
                if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                {
                    throw new InvalidDataException($"Invalid floating point '{value}' at {startIndex}.");
                }
                currentType = JSONToken.DECIMAL;
            }
            else
            {
                // Integers outside the long range, e.g. 9223372036854775808, fail here and are not
                // retried as doubles.
                if (!long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out integerValue))
                {
                    throw new InvalidDataException($"Invalid integer '{value}' at {startIndex}.");
                }
                currentType = JSONToken.INTEGER;
            }

            return true;
        }

        private bool ReadString(bool isFieldName = false)
        {
            // Returns false only when no complete quoted string starts here; a string that is
            // found but cannot be decoded throws instead.
            int size = GetStringLength(strIndex);
            if (size == 0)
            {
                return false;
            }

            stringValue = GetStringValue(strIndex, size);
            if (stringValue == null)
            {
                throw new InvalidDataException($"Invalid string value at {strIndex}.");
            }

            // Field names are not values, so they leave the level's count unchanged.
            if (!isFieldName)
            {
                context.Next();
            }

            // For a field name, the separator check demands ':' followed by the start of a value.
            SkipToValidCharacter(strIndex + size, isFieldName);
            currentType = isFieldName ? JSONToken.FIELD_NAME : JSONToken.STRING;

            return true;
        }

        // Internal String Values

        private int GetStringLength(int index)
        {
            // Returns the token length including both quotes, or 0 when the character is not a
            // quote or no closing quote follows; "ab" at 0 closes at 3, giving 3 - 1 + 2 = 4. A
            // quote ends the string only after an even run of backslashes, so in "a\"b" the middle
            // quote is escaped, while in "a\\" the last quote closes.
            if (strValue[index] == '"' && index + 1 < strValue.Length)
            {
                index += 1;
                int backslashCount = 0;
                for (int i = index; i < strValue.Length; i++)
                {
                    switch (strValue[i])
                    {
                        case '"':
                            if (i == index)// An empty string "".
                            {
                                return 2;
                            }
                            if (backslashCount % 2 == 0) // Even number of backslashes.
                            {
                                return i - index + 2;
                            }
                            // An escaped quote counts as an ordinary character, so the backslash
                            // run restarts at zero.
                            backslashCount = 0;
                            break;
                        case '\\':
                            backslashCount++;
                            break;
                        default:
                            backslashCount = 0;
                            break;
                    }
                }
            }
            return 0;
        }

        private string GetStringValue(int index, int length)
        {
            if (length == 2)
            {
                return string.Empty;
            }

            index++; // Skip the first quote.
            // end is the closing quote's index, e.g. length 4 at index 0 gives content indexes 1
            // and 2 and end 3.
            int end = index + length - 2; // Stop at the before the last quote.
            int start = 0;

            stringBuilder.Clear();
            // Decoded text is never longer than the raw content, which length - 2 measures.
            stringBuilder.EnsureCapacity(length - 2);

            while (index < end)
            {
                char current = strValue[index];
                switch (current)
                {
                    case '\b':
                    case '\t':
                    case '\n':
                    case '\f':
                    case '\r':
                        return null;
                    default:
                        {
                            if (strValue[index] == '\\')
                            {
                                if (start > 0)
                                {
                                    stringBuilder.Append(strValue, index - start, start);
                                    start = 0;
                                }
                                // A backslash cannot be the last content character, since
                                // GetStringLength would then have treated the closing quote as
                                // escaped, so index + 1 still lies inside the content.
                                index++;
                                current = strValue[index];
                                switch (current)
                                {
                                    case '"':
                                        stringBuilder.Append('"');
                                        break;
                                    case '\\':
                                        stringBuilder.Append('\\');
                                        break;
                                    case '/':
                                        stringBuilder.Append('/');
                                        break;
                                    case 'b':
                                        stringBuilder.Append('\b');
                                        break;
                                    case 'f':
                                        stringBuilder.Append('\f');
                                        break;
                                    case 'n':
                                        stringBuilder.Append('\n');
                                        break;
                                    case 'r':
                                        stringBuilder.Append('\r');
                                        break;
                                    case 't':
                                        stringBuilder.Append('\t');
                                        break;
                                    case 'u':
                                        int unicode = GetUnicodeValue(index + 1, end);
                                        if (unicode == 0)
                                        {
                                            return null;
                                        }
                                        // Skips the hex digits (4, or 10 for a surrogate pair),
                                        // and the loop's index++ then steps off the last one.
                                        index += unicode;
                                        break;
                                    default:
                                        return null;
                                }
                            }
                            else
                            {
                                start++;
                            }
                        }
                        break;
                }

                index++;
            }

            if (start > 0)
            {
                stringBuilder.Append(strValue, index - start, start);
            }

            return stringBuilder.ToString();
        }

        // Returns the size of a unicode character '\uxxxx[\uxxxx]'.
        // Which is basically 4 hexadecimal digits representing the value.
        // Or if greater than 0xFFFF then it requires a surrogate pair
        private int GetUnicodeValue(int start, int end)
        {
            // result remembers the first hex digit, so the return value counts the characters
            // consumed from there. 0 signals failure, since a valid escape consumes at least 4.
            int result = start;

            // All four digits, at start through start + 3, must come before end, the closing
            // quote.
            if (start + 3 >= end)
            {
                return 0;
            }

            if (!uint.TryParse(strValue.Substring(start, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            {
                return 0;
            }

            start += 4;
            if (value >= 0xD800 && value <= 0xDBFF) // High surrogate pair
            {
                // The second escape needs six characters (backslash, u and four digits), the last
                // at start + 5, before the closing quote.
                if (start + 5 >= end)
                {
                    return 0;
                }

                if (strValue[start] != '\\' || strValue[start + 1] != 'u') // expected '\' and 'u' for the second part of the surrogate pair.
                {
                    return 0;
                }

                if (!uint.TryParse(strValue.Substring(start + 2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint surrogate))
                {
                    return 0;
                }

                if (surrogate >= 0xDC00 && surrogate <= 0xDFFF) // Low surrogate pair
                {
                    stringBuilder.Append((char)value);
                    stringBuilder.Append((char)surrogate);
                    // A pair consumes 4 + 6 = 10 characters, and both halves are appended as they
                    // are.
                    return start + 6 - result;
                }

                return 0;
            }

            // For a code below 0xD800, or from 0xE000 to 0xFFFF, this gives one character; a lone
            // low surrogate is rejected like any other bad escape.
            if (value >= 0xDC00 && value <= 0xDFFF)
            {
                return 0;
            }
            stringBuilder.Append(char.ConvertFromUtf32((int)value));
            // This is always 4.
            return start - result;
        }

        // Skips the appropriate trailing characters
        private void SkipToValidCharacter(int index, bool isFieldName = false)
        {
            // Skip whitespace at end of read token
            index = SkipWhiteSpace(index);
            // Running out of input after a token is accepted only at top level, where it ends the
            // document.
            if (index == -1)
            {
                if (!context.IsRoot)
                {
                    throw new InvalidDataException("End of string.");
                }
                strIndex = strValue.Length;
                return;
            }
            
            // Verify trailing characters
            if (context.IsRoot)
            {
                // The top level holds a single value, so any non-whitespace after it, such as the
                // 2 in "1 2", is an error.
                throw new InvalidDataException($"Invalid character '{strValue[index]}' at {index}.");
            }
            if (isFieldName)
            {
                // ':'
                if (strValue[index] != ':')
                {
                    throw new InvalidDataException($"Invalid character '{strValue[index]}' at {index}. Expected ':'.");
                }

                // Skip whitespace
                index = SkipWhiteSpace(index + 1);
                if (index == -1)
                {
                    throw new InvalidDataException("End of string.");
                }

                // Bad characters
                if (strValue[index] == ',' || strValue[index] == ']' || strValue[index] == '}' || strValue[index] == ':')
                {
                    throw new InvalidDataException($"Invalid character '{strValue[index]}' at {strIndex}. Expected a value.");
                }

                // strIndex now points at the first character of the field's value for the next
                // ReadNext.
                strIndex = index;
            }
            else
            {
                // A count of 0 means a container was just opened, so the next character is its
                // first value or its closing bracket, and ReadNext deals with it.
                if (context.Length == 0)
                {
                    strIndex = index;
                    return;
                }

                // After a value inside a container only ',' or the bracket closing that container
                // may follow; anything else throws.
                switch (strValue[index])
                {
                    // ','
                    case ',':
                        {
                            if (context.Length == 0)
                            {
                                throw new InvalidDataException($"Invalid character ',' at {index}. Expected a value.");
                            }

                            // Skip whitespace
                            index = SkipWhiteSpace(index + 1);
                            if (index == -1)
                            {
                                throw new InvalidDataException("End of string.");
                            }

                            // Bad characters
                            if (strValue[index] == ',' || strValue[index] == ']' || strValue[index] == '}' || strValue[index] == ':')
                            {
                                throw new InvalidDataException($"Invalid character '{strValue[index]}'  at {index}. Expected a value.");
                            }

                            strIndex = index;
                        }
                        break;
                    // ']'
                    case ']':
                        {
                            // ']' may be the next token only when the current level is an array,
                            // just as '}' below requires an object.
                            if (!context.IsArray)
                            {
                                throw new InvalidDataException($"Invalid character ']' at {index}.");
                            }
                            strIndex = index;
                        }
                        break;
                    // '}'
                    case '}':
                        {
                            if (!context.IsObject)
                            {
                                throw new InvalidDataException($"Invalid character '}}' at {index}.");
                            }
                            strIndex = index;
                        }
                        break;
                    default:
                        throw new InvalidDataException($"Invalid character '{strValue[index]}' at {index}.");
                }
            }
        }

        /// <summary>
        /// Returns the first index at or after index that char.IsWhiteSpace rejects, or -1 when
        /// only whitespace remains.
        /// </summary>
        private int SkipWhiteSpace(int index)
        {
            for (int i = index; i < strValue.Length; i++)
            {
                if (!char.IsWhiteSpace(strValue, i))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Measures the integer part: a lone 0, or a run of digits starting with 1 to 9, optionally
        /// after '-'. A leading zero ends the part, so in 012 only the 0 is taken and the 1 is then
        /// rejected as a trailing character.
        /// </summary>
        private int GetNumberLength(int index)
        {
            if (index >= strValue.Length)
            {
                return 0;
            }

            switch (strValue[index])
            {
                // negative_number = '-' uedigit
                case '-':
                    {
                        int length = GetDigitLength(index + 1);
                        if (length == 0)
                        {
                            return 0;
                        }
                        // Rejects a minus followed by a zero and more digits, e.g. -012, while -0
                        // alone is accepted.
                        if (length > 1 && strValue[index + 1] == '0')
                        {
                            return 0;
                        }
                        return length + 1;
                    }
                // uedigit = '0' | udigit
                case '0':
                    return 1;
                // udigit = '0' or '1' or ... or '9'
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    {
                        return GetDigitLength(index);
                    }
                default:
                    return 0;
            }
        }

        private int GetFractionLength(int index)
        {
            if (index >= strValue.Length)
            {
                return 0;
            }

            // fraction = '.' digit = '.' digit (digit)*
            if (strValue[index] == '.')
            {
                // A '.' counts only when at least one digit follows, so in "1." the fraction is 0
                // characters and the '.' is rejected afterwards.
                int length = GetDigitLength(index + 1);
                if (length == 0)
                {
                    return 0;
                }
                return length + 1;
            }
            return 0;
        }

        private int GetExponentLength(int index)
        {
            if (index >= strValue.Length)
            {
                return 0;
            }

            switch (strValue[index])
            {
                    //exponent = 'E' sign digit = 'E' sign digit (digit)*
                case 'E':
                case 'e':
                    {
                        if (index + 1 >= strValue.Length)
                        {
                            return 0;
                        }

                        // sign is the offset of the first exponent digit: 1 straight after the
                        // letter, or 2 when + or - sits between, so e+3 gives 2 + 1 = 3.
                        int sign = 1;
                        switch (strValue[index + 1])
                        {
                            case '+':
                            case '-':
                                sign = 2;
                                if (index + 2 >= strValue.Length)
                                {
                                    return 0;
                                }
                                break;
                        }

                        int length = GetDigitLength(index + sign);
                        if (length == 0)
                        {
                            return 0;
                        }
                        return sign + length;
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Counts consecutive char.IsDigit characters from index; the result is 0 at the end of
        /// input or when index is not a digit.
        /// </summary>
        private int GetDigitLength(int index)
        {
            if (index >= strValue.Length)
            {
                return 0;
            }

            for (int i = index; i < strValue.Length; i++)
            {
                if (!char.IsDigit(strValue, i))
                {
                    return (i - index);
                }
            }
            return strValue.Length - index;
        }
    }
}
