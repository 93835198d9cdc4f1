namespace EvteNex.ClientInterface.Topics.Update
{
	using System;

	/// <summary>Specifies that no value has yet been set for an IValue. In effect, the IValue.update or
	/// IValue.updateIfPresent has not been called. Can be supplied to IValue.updateIf.</summary>
	internal sealed class NoValueConstraint : NoValueUpdateConstraint
	{
		/// <summary>An instance of the no value constraint.</summary>
		public static NoValueConstraint Instance => INSTANCE.Value;

		/// <summary>A private constructor - singleton class.</summary>
		private NoValueConstraint() : base(3)
		{
		}

		/// <summary>A descriptive toString method.</summary>
		public override string ToString()
		{
			// This constraint has ID 3, which matches its tag byte in the serializer.
			return "NoValueConstraint";
		}

		/// <summary>The instance.</summary>
		private static readonly Lazy<NoValueConstraint> INSTANCE = new Lazy<NoValueConstraint>(() => new NoValueConstraint());
	}
}
