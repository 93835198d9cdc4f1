/*
 * Read-only description of a topic view: its name, its specification kept as a plain string, and
 * its roles.
 */
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features
{
    public interface ITopicView
    {
        string Name
        {
            get;
        }

        string Specification
        {
            get;
        }

        IReadOnlyCollection<string> Roles
        {
            get;
        }
    }
}
