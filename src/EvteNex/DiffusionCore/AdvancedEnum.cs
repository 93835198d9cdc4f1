using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace EvteNex.DiffusionCore
{
    /// <summary>
    /// The base of a class that works like an enumeration whose values carry their own data.
    /// </summary>
    /// <remarks>
    /// The values are the public static fields of <typeparamref name="T"/> that hold a <typeparamref name="T"/>.
    /// Each value names itself through <see cref="INTERNAL_ENUM"/>, a member of an enum the subclass declares.
    /// </remarks>
    /// <typeparam name="T">The subclass.</typeparam>
    public abstract class AdvancedEnum<T>
        where T : AdvancedEnum<T>
    {
        /// <summary>
        /// The public static fields of <typeparamref name="T"/> that hold its values.
        /// </summary>
        private static readonly FieldInfo[] theValueFields = typeof(T)
            .GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
            .Where(field => typeof(T).IsAssignableFrom(field.FieldType))
            .ToArray();

        /// <summary>
        /// The enum member that names this value. Set by the subclass constructor.
        /// </summary>
        protected Enum INTERNAL_ENUM;

        /// <summary>
        /// The name of this value: the name of its <see cref="INTERNAL_ENUM"/> member.
        /// </summary>
        public string Name
        {
            get { return INTERNAL_ENUM?.ToString(); }
        }

        /// <summary>
        /// Returns all values of <typeparamref name="T"/>, in the order their fields are declared.
        /// </summary>
        /// <remarks>
        /// Reading the fields runs the static initialiser of <typeparamref name="T"/> if it has not run yet.
        /// </remarks>
        /// <returns>The values.</returns>
        public static IEnumerable<T> Values()
        {
            return theValueFields
                .Select(field => (T)field.GetValue(null))
                .ToList();
        }

        /// <summary>
        /// Returns the <see cref="Name"/> of this value.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
