namespace EvteNex.ClientInterface.Topics.Update
{
	using System;

	/// <summary>Specifies that a topic should not exist. Can be supplied to IUpdater.updateIf.</summary>
	internal sealed class NoTopicConstraint : NoValueUpdateConstraint
	{
		/// <summary>Inspect the singleton instance of this constraint.</summary>
		public static NoTopicConstraint Instance => INSTANCE.Value;

		/// <summary>Private constructor - singleton class.</summary>
		private NoTopicConstraint() : base(5)
		{
		}

		/// <summary>String form.</summary>
		public override string ToString()
		{
			// This constraint has ID 5, which matches its tag byte in the serializer.
			return "NoTopic";
		}

		/// <summary>The singleton.</summary>
		private static readonly Lazy<NoTopicConstraint> INSTANCE = new Lazy<NoTopicConstraint>(() => new NoTopicConstraint());
	}
}
