/*
 * Collects a priority and a header list for topic send options through chained setters, then hands
 * itself to SendOptions when Build is called; values that are never set stay at NORMAL priority
 * and no headers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EvteNex.ClientInterface.Client;

namespace EvteNex.ClientInterface.CommandServices.Types
{
  internal class SendOptionsBuilder : Client.Types.ITopicSendOptionsBuilder
  {
    public ReadOnlyCollection<String> HeadersList { get; private set; }

    public SendOptionsPriority Priority { get; private set; }

    public SendOptionsBuilder()
    {
      HeadersList = new ReadOnlyCollection<String>(new List<String>());
      Priority = SendOptionsPriority.NORMAL;
    }

    public Client.Types.ITopicSendOptionsBuilder SetPriority(SendOptionsPriority priority)
    {
      if (priority == null)
        throw new ArgumentNullException("priority");

      Priority = priority;
      return this;
    }

    public Client.Types.ITopicSendOptionsBuilder SetHeaders(List<String> headers)
    {
      if (headers == null)
        throw new ArgumentNullException("headers");

      // ReadOnlyCollection wraps the caller's list without copying it, so later changes to that
      // list show through HeadersList.
      HeadersList = new ReadOnlyCollection<String>(headers);
      return this;
    }

    public Client.Types.ITopicSendOptions Build()
    {
      return new SendOptions(this);
    }
  }
}
