namespace EvteNex.ClientInterface.Topics.Update
{
	/// <summary>Constraint supertype as described in the scheme for the use of constraints
	/// when updating topic values.</summary>
	internal abstract class NoValueUpdateConstraint : TopicConstraint
	{
		/// <summary>Construct a constraint with a non-negative unique id.</summary>
		/// <param name="id">the unique id for this constraint.</param>
		protected NoValueUpdateConstraint(byte id) : base(id)
		{
		}

		/// <summary>Returns <see langword="true"/> if another constraint type is specified.
		/// In all cases, it cannot be possible for this constraint to be manifest along with
		/// the given constraint, except for <see cref="CompoundConstraint"/>s.</summary>
		/// <param name="other">another update constraint.</param>
		/// <returns><see langword="true"/> if the constraint cannot manifest for the given constraint.
		/// If this instance is combined with the given instance in a compound constraint.</returns>
		public override bool AndBlockedFor(Constraint other)
		{
			// Combining with any TopicConstraint is blocked. A CompoundConstraint is blocked only
			// if it in turn reports being blocked for this constraint.
			return other is TopicConstraint || other is CompoundConstraint && other.AndBlockedFor(this);
		}
	}
}
