using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using EvteNex.ClientInterface.Utils;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.ClientInterface.Client.Details;

namespace EvteNex.ClientInterface.Client.Security.Authentication
{
	/// <summary>
	/// An authentication handler that delegates the authentication process to a sequence of
	/// other authentication handlers in turn. Any subsequent handler is called only when a
	/// previous one has <see cref="IAuthenticationHandlerCallback.Abstain">abstained</see>.
	/// </summary>
	[Obsolete("Use the IAuthenticator interface instead. This class will be removed in a future release.")]
	public class CompositeAuthenticationHandler : IAuthenticationHandler
	{
		/// <summary>
		/// The delegate handlers.
		/// </summary>
		public List<IAuthenticationHandler> Handlers { get; private set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="handlers">Handlers to delegate.</param>
		public CompositeAuthenticationHandler(List<IAuthenticationHandler> handlers)
		{
			this.Handlers = handlers;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="handlers">Handlers to delegate.</param>
		public CompositeAuthenticationHandler(params IAuthenticationHandler[] handlers) :
			this(handlers.ToList())
		{
		}

		/// <summary>
		///  Delegate authentication to the sequence of handlers.
		/// </summary>
		/// <param name="principal"> the principal to be authenticated.</param>
		/// <param name="credentials">the authentication credentials.</param>
		/// <param name="sessionDetails">The details of the session and client.</param>
		/// <param name="callback">the callback on which to indicate authentication
		/// outcome. </param>
		/// <see cref="IAuthenticationHandler.Authenticate">Authenticate</see>
		public void Authenticate(String principal, ICredentials credentials, ISessionDetails 
			sessionDetails, IAuthenticationHandlerCallback callback)
		{
			
            // A new Callback per call gives each authentication its own position in the handler
            // list. The first Abstain asks the first non-null handler. With an empty list, the
            // outer callback abstains at once.
            new Callback(principal, credentials, sessionDetails, 
				this.Handlers, callback).Abstain();
		}

		/// <summary>
		/// This handlers string representation.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override String ToString()
		{
			return new StringBuilder()
				.Append(GetType().Name)
				.Append(" ")
				.Append(string.Join(",", new string[]
				{
					StringUtils.ToElementString(this.Handlers.ToArray())
				}))
				.ToString();
		}
		private class Callback : IAuthenticationHandlerCallback
		{
			private readonly String principal;

			private readonly ICredentials credentials;

			private readonly ISessionDetails sessionDetails;

			private readonly IAuthenticationHandlerCallback callback;

			private readonly IEnumerator<IAuthenticationHandler> handlerEnumerator;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="principal"> the principal to be authenticated.</param>
			/// <param name="credentials">the authentication credentials.</param>
			/// <param name="sessionDetails">The details of the session and client.</param>
			/// <param name="handlers">the handlers to use.</param>
			/// <param name="callback">the callback on which to indicate authentication
			/// outcome.</param>
			/// <see cref="IAuthenticationHandler.Authenticate">Authenticate</see>
			public Callback(String principal, ICredentials credentials, ISessionDetails sessionDetails, 
				List<IAuthenticationHandler> handlers,
				IAuthenticationHandlerCallback callback)
			{
				this.principal = principal;
				this.credentials = credentials;
				this.sessionDetails = sessionDetails;
				this.callback = callback;
				// The enumerator walks the live list, so changing Handlers while an authentication
				// is still in progress makes the next MoveNext throw InvalidOperationException.
				handlerEnumerator = handlers.GetEnumerator();
			}

			/// <summary>
			/// Indicates authentication success. No transport subject to associate with
			/// the context.
			/// </summary>
			public void Allow()
			{
				// Allow and Deny go straight to the outer callback, which ends the chain; later
				// handlers are never asked.
				this.callback.Allow();
			}

			/// <summary>
			/// Indicates authentication success, and subject to associate with the
			/// context.
			/// </summary>
			/// <param name="result">an opaque object to associate as an attribute of
			/// the transport context.</param>
			public void Allow(IAuthenticationResult result)
			{
				this.callback.Allow(result);
			}

			/// <summary>
			/// Indicates no or insufficient information to make an authentication
			/// decision.
			/// </summary>
			public void Abstain()
			{
				// Loop until an active handler is found or all handlers are exhausted
				while (true)
				{
					if (!handlerEnumerator.MoveNext())
					{
						// Abstained by all
						callback.Abstain();
						break;
					}
					IAuthenticationHandler next = handlerEnumerator.Current;
					// Null entries are skipped without being asked.
					if (next != null)
					{
						// This callback is passed on, so the handler's own Abstain resumes the
						// walk at the following handler. The loop stops here because the handler
						// may answer later, possibly on another thread.
						next.Authenticate(principal, credentials, sessionDetails, this);
						// Continue or terminate asynchronously
						break;
					}
				}
			}

			/// <summary>
			/// Indicates authentication failure.
			/// </summary>
			public void Deny()
			{
				callback.Deny();
			}
		}
	}
}
