namespace EvteNex.ClientInterface.Topics.Update
{
	/// <summary>Constraint which is not a conjunction or disjunction.</summary>
	internal abstract class SimpleConstraint : Constraint
	{
		/// <summary>Construct a simple constraint.</summary>
		/// <param name="id">Unique id for this simple constraint.</param>
		protected SimpleConstraint(byte id) : base(id)
		{
		}
	}
}
