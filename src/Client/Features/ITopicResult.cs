/*
 * Read-only view of a topic: its path, type and specification, plus a value size and a value count
 * as ints and a total size as a long.
 */
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.Client.Features
{
    public interface ITopicResult
    {
        string Path
        {
            get;
        }

        TopicType Type
        {
            get;
        }

        ITopicSpecification Specification
        {
            get;
        }

        int ValueSize
        {
            get;
        }

        int ValueCount
        {
            get;
        }

        long ValueTotalSize
        {
            get;
        }
    }

    /// <summary>
    /// The generic form adds a typed Value, so callers that know the value type avoid casting.
    /// </summary>
    public interface ITopicResult<TValue> : ITopicResult
    {
        TValue Value
        {
            get;
        }
    }
}
