/*
 * Bundles a topic path, a content value and send options into one send request; equality and
 * hashing cover all three, while the text form shows only the path and options.
 */
using System;
using EvteNex.ClientInterface.Client.Content;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.CommandServices.Commands.Send
{
  [Obsolete("INTERNAL: Will be removed in a future release.")]
  internal class SendRequest
  {
    /// <summary>
    /// Path of the topic on which send occurred.
    /// </summary>
    public string TopicPath { get; private set; }

    /// <summary>
    /// Content of the send.
    /// </summary>
    public IContent Content { get; private set; }

    /// <summary>
    /// Send options of the request.
    /// </summary>
    public ITopicSendOptions SendOptions { get; private set; }

    public SendRequest(
        string topicPath,
        IContent content,
        ITopicSendOptions sendOptions)
    {
      TopicPath = topicPath;
      Content = content;
      SendOptions = sendOptions;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      return HashCode.Combine(TopicPath.GetHashCode(), Content.GetHashCode(), SendOptions.GetHashCode());
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj)) return true;

      if (!(obj is SendRequest)) return false;

      var other = (SendRequest) obj;

      // Content and options are compared through their own Equals implementations, so two requests
      // built from separate but equal option objects match only if those types compare by value.
      return TopicPath.Equals(other.TopicPath) && Content.Equals(other.Content) &&
             SendOptions.Equals(other.SendOptions);
    }

    /// <inheritdoc />
    public override string ToString()
    {
      // Content is left out of the text form.
      return string.Format("{0}({1}, {2})", GetType().Name, TopicPath, SendOptions);
    }
  }
}
