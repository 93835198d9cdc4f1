using System;
using System.Collections.Generic;

namespace EvteNex.ClientInterface.Client.Features.Control.Clients
{
    /// <summary>
    /// This class encapsulates the parameters for configuring session event
    /// listeners.
    /// </summary>
    public interface ISessionEventParameters
    {
        /// <summary>
        /// Gets the filter for this instance.
        /// </summary>
        /// <returns>the filter.</returns>
        string Filter { get; }

        /// <summary>
        /// Gets the properties that this instance requires.
        ///
        /// <para>
        /// If this collection is empty, then only close events will be received (containing any available
        /// properties).
        /// </para>
        /// </summary>
        /// <returns>the set of required properties, which may be empty.</returns>
        HashSet<string> Properties { get; }

        /// <summary>
        /// Gets the time at which the listener should be registered.
        ///
        /// <para>
        /// This indicates that the server should send client session events who's latest
        /// timestamp property value is greater than this value. This allows a stream of events to be
        /// resumed after a previous one has been interrupted.
        /// </para>
        /// </summary>
        /// <returns>the time at which to register the listener at, or
        /// <code>null</code> if this is not set.</returns>
        DateTime? After { get; }
    }

    /// <summary>
    /// This builder class is used to build <see cref="ISessionEventParameters"/> instances.
    /// </summary>
    public interface ISessionEventParametersBuilder
    {
        /// <summary>
        /// Sets the session filter.
        /// <para>
        /// If not called, this parameter is removed and no filtering occurs.
        /// </para>
        /// </summary>
        /// <param name="filter">the filter.</param>
        /// <returns>this instance of <see cref="ISessionEventParametersBuilder"/></returns>
        ISessionEventParametersBuilder Filter(string filter);

        /// <summary>
        /// Sets the session properties to be requested.
        /// At least one property is required for a builder to succeed.
        /// <para>
        /// If not called, this parameter is removed and no tracking occurs.
        /// </para>
        /// </summary>
        /// <param name="properties">the properties.</param>
        /// <returns>this instance of <see cref="ISessionEventParametersBuilder"/></returns>
        ISessionEventParametersBuilder Properties(params string[] properties);

        /// <summary>
        /// Sets the time after which session events are sought.
        /// <para>
        /// If not called, this parameter is removed and no timestamp filtering occurs.
        /// </para>
        /// </summary>
        /// <param name="time">the time.</param>
        /// <returns>this instance of <see cref="ISessionEventParametersBuilder"/></returns>
        ISessionEventParametersBuilder After(DateTime? time);

        /// <summary>
        /// Builds the session event parameters instance.
        /// </summary>
        /// <returns>the newly built instance.</returns>
        ISessionEventParameters Build();
    }
}
