using System;
using EvteNex.ClientInterface.CommandServices.Sources.Update;

namespace EvteNex.ClientInterface.CommandServices.Types
{
  /// <summary>
  /// Result of an attempt to update a topic.
  /// </summary>
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class UpdateTopicResponse
  {
    /// <summary>
    /// Response for updating a topic.
    /// </summary>
    public UpdateSourceUpdateResponse Response { get; private set; }

    /// <summary>
    /// The error reason, or null if there is none.
    /// </summary>
    public Client.Callbacks.ErrorReason Error
    {
      get { return Response.Reason; }
    }

    /// <summary>
    /// True if Response is an error, otherwise false.
    /// </summary>
    public bool IsError
    {
      get { return Response.IsError; }
    }

    public UpdateTopicResponse(UpdateSourceUpdateResponse updateResponse)
    {
      Response = updateResponse;
    }

    /// <summary>
    /// Compares only the wrapped response. The response values are shared static instances, so this
    /// amounts to comparing them by identity.
    /// </summary>
    protected bool Equals(UpdateTopicResponse other)
    {
      return Equals(Response, other.Response);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Matches the exact type only, so a subclass instance never equals an UpdateTopicResponse.
      return obj.GetType() == typeof (UpdateTopicResponse) && Equals((UpdateTopicResponse) obj);
    }

    public override int GetHashCode()
    {
      return Response.GetHashCode();
    }

    public override string ToString()
    {
      return String.Format("{0}[{1}]", GetType().Name, Response);
    }
  }
}
