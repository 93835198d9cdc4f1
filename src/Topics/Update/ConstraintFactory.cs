/*
 * Builds update constraints for callers: the shared no-value and no-topic singletons, lock
 * constraints from a session lock, an empty partial-JSON constraint, and topic value constraints.
 * For value constraints, Value checks the operator against the value's runtime type, turns the
 * value into bytes through the supplied data types and picks the wire value type the constraint
 * carries.
 */
namespace EvteNex.ClientInterface.Topics.Update
{
	using EvteNex.ClientInterface.Client.Features;
	using EvteNex.ClientInterface.Data;
	using System;
	using System.Collections.Generic;

	internal sealed class ConstraintFactory : IUpdateConstraintFactory
	{
		private const string BYTES_CLASS_NAME = "Bytes";

		private readonly IDataTypes dataTypes;

		public IPartialJSON JSONValue { get; }

		public IUpdateConstraint NoValue => NoValueConstraint.Instance;

		public IUpdateConstraint NoTopic => NoTopicConstraint.Instance;

		public ConstraintFactory(IDataTypes dataTypes)
		{
			this.dataTypes = dataTypes;

			// Starts with no key conditions and no keys listed as absent.
			JSONValue = new PartialJSON(dataTypes, new Dictionary<string, JSONCondition>(), new List<string>());
		}

		public IUpdateConstraint Locked(Client.Session.ISessionLock sessionLock)
		{
			return new LockConstraint(sessionLock ?? throw new ArgumentNullException("sessionLock"));
		}

		public IUpdateConstraint Value<TValue>(TValue value)
		{
			return Value(UpdateConstraintOperator.IS, value);
		}

		public IUpdateConstraint Value<TValue>(UpdateConstraintOperator updateConstraintOperator, TValue value)
		{
			var suppliedValue = value;
			if (suppliedValue == null)
			{
				throw new ArgumentNullException("suppliedValue");
			}

			var sourceType = suppliedValue.GetType();
			var destType = sourceType;
			object data = suppliedValue;

			// Int values are widened to long, so 5 is encoded as 5L with the long data type; every
			// other type keeps its runtime type.
			if (sourceType.Equals(typeof(int)))
			{
				data = (long)(int)data;
				destType = typeof(long);
			}

			if (updateConstraintOperator == UpdateConstraintOperator.IS)
			{
				IBytes bytes;
				// Only the simple type name is compared, so any value whose class is called Bytes
				// passes through as raw bytes with no data type lookup.
				if (data.GetType().Name == BYTES_CLASS_NAME)
				{
					bytes = (IBytes)data;
				}
				else
				{
					IDataType dataType;
					try
					{
						dataType = dataTypes.Get(destType);
					}
					catch (ArgumentException)
					{
						throw new ArgumentException("Value type " + destType.Name + " is not supported with the " + updateConstraintOperator.ToString() + " operator.");
					}
					bytes = dataType.ToBytes(data);
				}

				return new TopicValueConstraint(UpdateConstraintOperator.IS, ConstraintValueType.BINARY, bytes);
			}

			// Operators other than IS accept strings only when the operator is an equality
			// operator, and otherwise accept only long, including widened int, or double.
			if (destType.Equals(typeof(string)))
			{
				if (!UpdateUtilities.IsEqualityOperator(updateConstraintOperator))
				{
					throw new ArgumentException("Invalid operator for string value.");
				}
			}
			else if (!destType.Equals(typeof(long)) && !destType.Equals(typeof(double)))
			{
				throw new ArgumentException("Value type " + destType.Name + " is not supported with the " + updateConstraintOperator.ToString() + " operator.");
			}

			IDataType valueType = dataTypes.Get(destType);
			// The wire value type is the enum member whose name equals the data type's name
			// upper-cased; Enum.Parse throws if no member matches.
			return new TopicValueConstraint(updateConstraintOperator, (ConstraintValueType)Enum.Parse(typeof(ConstraintValueType), valueType.TypeName.ToUpper()), valueType.ToBytes(data));
		}
	}
}
