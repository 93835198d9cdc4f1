/*
 * Declares update constraints that combine through And and Or, and a factory that builds them for
 * no value, no topic, a session lock, or a value compared by an operator.
 */
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Data.JSON;

namespace EvteNex.ClientInterface.Client.Features
{
    /// <summary>
    /// Members start at 1, so a default-initialised operator is 0 and matches none of them.
    /// </summary>
    public enum UpdateConstraintOperator
    {
        IS = 1,
        EQ = 2,
        NE = 3,
        GT = 4,
        GE = 5,
        LT = 6,
        LE = 7
    }

    public interface IUpdateConstraint
    {
        IUpdateConstraint And(IUpdateConstraint other);

        IUpdateConstraint Or(IUpdateConstraint other);
    }

    public interface IUpdateConstraintFactory
    {
        IPartialJSON JSONValue { get; }

        IUpdateConstraint NoValue { get; }

        IUpdateConstraint NoTopic { get; }

        IUpdateConstraint Locked(ISessionLock sessionLock);

        IUpdateConstraint Value<TValue>(TValue value);

        IUpdateConstraint Value<TValue>(UpdateConstraintOperator updateConstraintOperator, TValue value);
    }
}
