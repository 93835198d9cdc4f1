namespace EvteNex.ClientInterface.Topics.Update
{
	using EvteNex.ClientInterface.Client.Session;

	/// <summary>A lock constraint that can be used with update.</summary>
	internal sealed class LockConstraint : SimpleConstraint
	{
		/// <summary>Inspect the name of the lock.</summary>
		public string Name { get; }

		/// <summary>Inspect the sequence of the lock.</summary>
		public long Sequence { get; }

		/// <summary>Constructor.</summary>
		/// <param name="sessionLock">the session lock to construct the constraint from.</param>
		public LockConstraint(ISessionLock sessionLock) : base(4)
		{
			if (sessionLock == null)
			{
				throw new System.ArgumentNullException("sessionLock");
			}

			// The name and sequence are copied when the constraint is made, so later changes to
			// the lock do not affect it.
			Name = sessionLock.Name;
			Sequence = sessionLock.Sequence;
		}

		/// <summary>Constructor with raw arguments: the name of the node.</summary>
		/// <param name="name">the name of the lock.</param>
		/// <param name="sequence">the sequence of the node.</param>
		public LockConstraint(string name, long sequence) : base(4)
		{
			Name = name ?? throw new System.ArgumentNullException("name");
			Sequence = sequence;
		}

		/// <summary>Compares for equality.</summary>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			if (obj is LockConstraint lockConstraint)
			{
				// Two lock constraints are equal when both the name and the sequence match, even
				// if they came from different lock objects.
				return Name == lockConstraint.Name && Sequence == lockConstraint.Sequence;
			}

			return false;
		}

		/// <summary>hashCode method.</summary>
		public override int GetHashCode() => HashCode.Combine(Name.GetHashCode(), Sequence.GetHashCode());

		/// <summary>Convert to a string - for debugging.</summary>
		public override string ToString() => "LockConstraint[" + Name + ", " + Sequence.ToString() + "]";
	}
}
