namespace EvteNex.ClientInterface.Topics.Update
{
	using System;

	/// <summary>The unconstrained update constraint.</summary>
	internal sealed class Unconstrained : Constraint
	{
		/// <summary>An instance of <see cref="Unconstrained"/>.</summary>
		public static Unconstrained Instance => INSTANCE.Value;

		/// <summary>Constructs an unconstrained update constraint.</summary>
		private Unconstrained() : base(0)
		{
		}

		/// <summary>Returns "Unconstrained".</summary>
		/// <returns>"Unconstrained".</returns>
		public override string ToString()
		{
			// This constraint has ID 0, and the serializer uses byte 0 both for it and for any
			// unrecognised type.
			return "Unconstrained";
		}

		/// <summary>The single instance of this constraint.</summary>
		private static readonly Lazy<Unconstrained> INSTANCE = new Lazy<Unconstrained>(() => new Unconstrained());
	}
}
