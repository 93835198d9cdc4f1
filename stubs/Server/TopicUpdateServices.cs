// Stand-in server (stubs/Server): stands in for the publish/subscribe data server, which can't be had
// here. This file stands in for its topic update services: setting a topic's value, adding a topic
// and setting it, applying a JSON patch to a JSON topic, and update streams (one valid stream a topic,
// held by the session that made it; a newer stream for the topic, or the topic's removal, ends it).
// Each update is checked against its constraint first (UpdateConstraints.cs). A value set through a
// stream as a binary delta is applied to the topic's value and passed on to subscribers as a delta.
// A set of a time-series topic appends its value as a new event (TimeSeriesServices.cs).
using System.Collections.Generic;
using System.Text.Json;
using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Factories;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Topics;
using EvteNex.ClientInterface.Client.Topics.Details;
using EvteNex.ClientInterface.Data;
using EvteNex.ClientInterface.Services.Definition;
using EvteNex.ClientInterface.Topics.Update;
using EvteNex.ClientInterface.Topics.Update.Streams;
using Json.Patch;

namespace EvteNex.StandIn.Server
{
    public sealed partial class StandInServer
    {
        /// <summary>The valid update stream of each topic, by topic id; used under the tree's gate.</summary>
        private readonly Dictionary<int, (int Instance, ServerSession Owner, TreeTopic Topic)> updateStreams =
            new Dictionary<int, (int, ServerSession, TreeTopic)>();
        private int lastUpdateStreamInstance;

        private void RegisterTopicUpdateServices()
        {
            Handle(StandardServices.SET_TOPIC, (session, request) =>
            {
                var set = (SetTopicRequest)request;
                lock (TopicTree.Gate)
                {
                    var topic = UpdatableTopic(session, set.Path, set.TopicType, set.Constraint);
                    SetOrAppend(session, topic, set.Value.ToByteArray());
                }
                return null;
            });
            Handle(StandardServices.ADD_AND_SET_TOPIC, (session, request) => AddAndSet(session, (AddAndSetTopicRequest)request));
            Handle(StandardServices.APPLY_JSON_PATCH, (session, request) => ApplyJSONPatch(session, (ApplyJSONPatchRequest)request));
            Handle(StandardServices.CREATE_UPDATE_STREAM, (session, request) =>
            {
                var create = (CreateUpdateStreamRequest)request;
                lock (TopicTree.Gate)
                {
                    var topic = UpdatableTopic(session, create.Path, create.TopicType, create.Constraint);
                    return NewUpdateStream(session, topic, null);
                }
            });
            Handle(StandardServices.CREATE_UPDATE_STREAM_AND_SET, (session, request) =>
            {
                var create = (CreateUpdateStreamAndSetRequest)request;
                lock (TopicTree.Gate)
                {
                    var topic = UpdatableTopic(session, create.Path, create.TopicType, create.Constraint);
                    SetOrAppend(session, topic, create.Value.ToByteArray());
                    return NewUpdateStream(session, topic, null);
                }
            });
            Handle(StandardServices.STREAM_ADD_TOPIC, (session, request) =>
            {
                var add = (UpdateStreamAddTopicRequest)request;
                lock (TopicTree.Gate)
                {
                    CheckConstraint(session, add.Constraint, TopicTree.Find(add.Path));
                    var result = TopicTree.Add(add.Path, add.Specification);
                    return NewUpdateStream(session, TopicTree.Find(add.Path), (TopicCreationResult)result);
                }
            });
            Handle(StandardServices.STREAM_ADD_AND_SET_TOPIC, (session, request) =>
            {
                var add = (AddAndSetTopicRequest)request;
                lock (TopicTree.Gate)
                {
                    var result = AddAndSet(session, add);
                    return NewUpdateStream(session, TopicTree.Find(add.Path), (TopicCreationResult)result);
                }
            });
            Handle(StandardServices.CHECK_UPDATE_STREAM, (session, request) =>
            {
                lock (TopicTree.Gate)
                {
                    StreamTopic(session, (UpdateStreamId)request);
                }
                return null;
            });
            Handle(StandardServices.STREAM_SET_TOPIC, (session, request) =>
            {
                var set = (UpdateStreamRequest)request;
                lock (TopicTree.Gate)
                {
                    SetOrAppend(session, StreamTopic(session, set.StreamId), set.Value.ToByteArray());
                }
                return null;
            });
            Handle(StandardServices.STREAM_APPLY_DELTA, (session, request) =>
            {
                var apply = (UpdateStreamRequest)request;
                lock (TopicTree.Gate)
                {
                    var topic = StreamTopic(session, apply.StreamId);
                    if (topic.Value == null)
                    {
                        throw new ServiceFailure(ErrorReason.DELTA_WITHOUT_VALUE, "Topic " + topic.Path + " has no value");
                    }
                    var delta = apply.Value.ToByteArray();
                    var dataType = new TopicTypeToDataType().Get(topic.Specification.Type);
                    var deltaType = dataType.DeltaType(typeof(IBinaryDelta));
                    var value = dataType.ToBytes(deltaType.Apply(dataType.ReadValue(topic.Value), deltaType.ReadDelta(delta)));
                    TopicTree.Set(topic, value.ToByteArray(), delta);
                }
                return null;
            });
        }

        /// <summary>
        /// Adds a topic with a value, or sets the value of the topic there if it has the same
        /// specification; the constraint is checked against what is at the path first.
        /// </summary>
        private AddTopicResult AddAndSet(ServerSession session, AddAndSetTopicRequest request)
        {
            lock (TopicTree.Gate)
            {
                CheckConstraint(session, request.Constraint, TopicTree.Find(request.Path));
                var value = request.Value.ToByteArray();
                var result = TopicTree.Add(request.Path, request.Specification);
                SetOrAppend(session, TopicTree.Find(request.Path), value);
                return result;
            }
        }

        /// <summary>
        /// Applies a JSON patch to a JSON topic's value: the index of the operation that failed, or
        /// -1 once every operation applied and the topic has the new value.
        /// </summary>
        private int ApplyJSONPatch(ServerSession session, ApplyJSONPatchRequest request)
        {
            JsonPatch patch;
            try
            {
                patch = JsonSerializer.Deserialize<JsonPatch>(request.Patch);
            }
            catch (JsonException e)
            {
                throw new ServiceFailure(ErrorReason.INVALID_JSON_PATCH, e.Message);
            }
            if (patch == null)
            {
                throw new ServiceFailure(ErrorReason.INVALID_JSON_PATCH, "The patch is not a list of operations");
            }
            lock (TopicTree.Gate)
            {
                var topic = UpdatableTopic(session, request.Path, TopicType.JSON, request.Constraint);
                if (topic.Value == null || !TryReadJSON(topic.Value, out var document))
                {
                    throw new ServiceFailure(ErrorReason.APPLY_PATCH_FAIL, "Topic " + topic.Path + " has no JSON value to patch");
                }
                var result = patch.Apply(document);
                if (!result.IsSuccess)
                {
                    return result.Operation;
                }
                var patched = Diffusion.DataTypes.JSON.FromJSONString(result.Result?.ToJsonString() ?? "null");
                TopicTree.Set(topic, patched.ToByteArray());
                return -1;
            }
        }

        /// <summary>
        /// The topic at a path, which an update of the given type may set once its constraint holds.
        /// </summary>
        private TreeTopic UpdatableTopic(ServerSession session, string path, TopicType type, IUpdateConstraint constraint)
        {
            var topic = TopicTree.Find(path)
                ?? throw new ServiceFailure(ErrorReason.NO_SUCH_TOPIC, "No topic at " + path);
            if (topic.Specification.Type != type && !UpdatesTimeSeries(topic, type))
            {
                throw new ServiceFailure(ErrorReason.INCOMPATIBLE_UPDATE,
                    "Topic " + path + " is of type " + topic.Specification.Type + ", not " + type);
            }
            CheckConstraint(session, constraint, topic);
            return topic;
        }

        /// <summary>
        /// Makes the session's stream the topic's valid update stream, ending the one before.
        /// </summary>
        private CreateUpdateStreamResponse NewUpdateStream(ServerSession session, TreeTopic topic, TopicCreationResult? created)
        {
            var id = new UpdateStreamId(topic.Id, ++lastUpdateStreamInstance, 0, 0, false);
            updateStreams[topic.Id] = (id.InstanceId, session, topic);
            // A time-series topic's value is its latest event, which a stream's delta can't apply to.
            var retains = topic.RetainsValue && topic.Specification.Type != TopicType.TIME_SERIES;
            var conflates = !(topic.Specification.Properties.TryGetValue(TopicSpecificationProperty.Conflation, out var conflation)
                && conflation == "off");
            return created == null
                ? new CreateUpdateStreamResponse(id, retains, conflates)
                : new UpdateStreamAddTopicResponse(created.Value, id, retains, conflates);
        }

        /// <summary>
        /// The topic of a session's update stream, while the stream is valid; else INVALID_UPDATE_STREAM.
        /// </summary>
        private TreeTopic StreamTopic(ServerSession session, UpdateStreamId id)
        {
            if (updateStreams.TryGetValue(id.TopicId, out var stream)
                && stream.Instance == id.InstanceId
                && stream.Owner == session
                && TopicTree.Find(stream.Topic.Path) == stream.Topic)
            {
                return stream.Topic;
            }
            throw new ServiceFailure(ErrorReason.INVALID_UPDATE_STREAM, "Update stream " + id + " is no longer valid");
        }
    }
}
