/*
 * Links a topic's numeric id and path to its specification. Equality and hashing cover all three
 * fields: the id, the path string and the specification's own Equals.
 * TopicSpecificationInfoSerializer reads and writes these instances, and delegates the
 * specification part to TopicSpecificationSerializer.
 */
using System;
using EvteNex.ClientInterface.Client.Topics.Details;

namespace EvteNex.ClientInterface.TopicDetails.Details.Info;

internal sealed class TopicSpecificationInfo {
    public Int32 TopicId { get; }

    public String TopicPath { get; }

    public ITopicSpecification Specification { get; }

    public TopicSpecificationInfo(Int32 topicId, String topicPath, ITopicSpecification specification) {
        TopicId = topicId;
        TopicPath = topicPath;
        Specification = specification;
    }

    public override Int32 GetHashCode() {
        return HashCode.Combine(new Int32[] {
            this.TopicId.GetHashCode(), this.TopicPath.GetHashCode(), this.Specification.GetHashCode()
        });
    }

    public override Boolean Equals(Object obj) {
        if (obj == this) {
            return true;
        }
        var topicSpecificationInfo = obj as TopicSpecificationInfo;
        // The path is compared with string ==, which compares character values. The specification
        // is compared with its own Equals.
        return topicSpecificationInfo != null && this.TopicId == topicSpecificationInfo.TopicId 
                                              && this.TopicPath == topicSpecificationInfo.TopicPath 
                                              && this.Specification.Equals(topicSpecificationInfo.Specification);
    }

    public override String ToString() {
        return string.Format("ID: {0}, Path: {1}, Specification: {2}", (Object)TopicId, (Object)TopicPath,
            (Object)Specification);
    }
}
