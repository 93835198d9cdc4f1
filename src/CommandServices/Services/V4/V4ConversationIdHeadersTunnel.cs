using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Conversation;
using EvteNex.ClientInterface.Utils;

namespace EvteNex.ClientInterface.CommandServices.Services.V4
{
  /// <summary>
  /// Carries a conversation id in the last entry of a list of headers.
  /// </summary>
  internal class V4ConversationIdHeadersTunnel
  {
    /// <summary>
    /// Reads the conversation id from the last header, so any earlier headers are ignored. An empty
    /// list is rejected.
    /// </summary>
    public ConversationId FromHeaders(List<String> headers)
    {
      if (headers.Count == 0)
        throw new ArgumentException("No headers.");

      return ConversationId.FromStringRepresentation(headers[headers.Count - 1]);
    }

    public List<String> AsHeaders(ConversationId cid)
    {
      // Produces a single header holding the conversation id's string form.
      return new List<String>().SingletonList(cid.ToStringRepresentation()).ToList();
    }
  }
}
