namespace EvteNex.ClientInterface.Topics.Update
{
	using EvteNex.ClientInterface.Client.Features;

	/// <summary>Superclass of all constraints.</summary>
	internal abstract class Constraint : IUpdateConstraint
	{
		/// <summary>Unique identifier for this constraint.</summary>
		public byte ID { get; private set; }

		/// <summary>Constructor for use by subclasses.</summary>
		/// <param name="id">the id for this constraint.</param>
		protected Constraint(byte id)
		{
			ID = id;
		}

		/// <summary>Create an Update constraint that is the conjunction of this and another constraint.</summary>
		/// <param name="other">The other constraint to be ANDed.</param>
		/// <returns>a constraint which is the conjunction of the two constraints.</returns>
		/// <exception cref="System.ArgumentException">
		///   <para>If the constraints are blocked.</para>
		///   <para>-or-</para>
		///   <para>If the constraint refers to itself.</para>
		/// </exception>
		public IUpdateConstraint And(IUpdateConstraint other)
		{
			// Combining a constraint with itself, by reference, is rejected.
			if (this == other)
			{
				throw new System.ArgumentException("Cannot 'and' a constraint with itself");
			}
			// The cast to Constraint throws InvalidCastException if the other constraint does not
			// derive from Constraint.
			if (AndBlockedFor((Constraint)other))
			{
				throw new System.ArgumentException("Constraint could not be satisfied");
			}
			return new ConjunctionConstraint(this, other);
		}

		/// <summary>Create an Update constraint that is the disjunction of this and another constraint.</summary>
		/// <param name="other">The other constraint to be ORed.</param>
		/// <returns>A constraint which is the disjunction of the two constraints.</returns>
		/// <exception cref="System.ArgumentException">If the constraint refers to itself.</exception>
		public IUpdateConstraint Or(IUpdateConstraint other)
		{
			if (this == other)
			{
				throw new System.ArgumentException("Cannot 'or' a constraint with itself");
			}
			// A disjunction is never blocked; only the self check applies.
			return new DisjunctionConstraint(this, other);
		}

		/// <summary>Determine whether this constraint is blocked for the given constraint.</summary>
		/// <param name="other">The other constraint.</param>
		/// <returns>
		///   <see langword="true"/> if the constraint is blocked, else <see langword="false"/>.
		/// </returns>
		public virtual bool AndBlockedFor(Constraint other) => false;
	}
}
