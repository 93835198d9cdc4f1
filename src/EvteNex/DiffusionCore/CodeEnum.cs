using System.Collections.Generic;
using System.IO;

namespace EvteNex.DiffusionCore
{
    /// <summary>
    /// An <see cref="AdvancedEnum{T}"/> whose values each carry a code that identifies them, for example on the
    /// wire.
    /// </summary>
    /// <typeparam name="T">The subclass.</typeparam>
    /// <typeparam name="TCode">The type of the code.</typeparam>
    public abstract class CodeEnum<T, TCode> : AdvancedEnum<T>
        where T : CodeEnum<T, TCode>
    {
        /// <summary>
        /// The code of this value. Set by the subclass constructor; codes must be distinct within
        /// <typeparamref name="T"/>.
        /// </summary>
        public TCode Code { get; protected set; }

        /// <summary>
        /// Returns the value of <typeparamref name="T"/> that has the given code.
        /// </summary>
        /// <param name="code">The code to look up.</param>
        /// <returns>The value whose <see cref="Code"/> equals <paramref name="code"/>.</returns>
        /// <exception cref="InvalidDataException">If no value of <typeparamref name="T"/> has the code.</exception>
        public static T FromCode(TCode code)
        {
            foreach (var value in Values())
            {
                if (EqualityComparer<TCode>.Default.Equals(value.Code, code))
                {
                    return value;
                }
            }

            throw new InvalidDataException(string.Format("Unknown {0} code {1}.", typeof(T).Name, code));
        }
    }
}
