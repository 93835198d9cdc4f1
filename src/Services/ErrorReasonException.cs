/*
 * Translates between the error reasons a server reports and the exceptions that API callers see,
 * in both directions. A static table maps reason codes to factories that build an exception from a
 * message string. Both ToApiException overloads consult that table and wrap any unmapped code in a
 * SessionException. ErrorReasonException carries an ErrorReason through the conversation layer
 * until it is translated. The reverse methods recover a carried ErrorReason when one is present
 * and otherwise classify the exception by its type, so a timeout travels as
 * OperationCanceledException one way and as REQUEST_TIME_OUT the other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using EvteNex.ClientInterface.Client.Callbacks;
using EvteNex.ClientInterface.Client.Features;
using EvteNex.ClientInterface.Client.Features.Control.Clients;
using EvteNex.ClientInterface.Client.Features.Control.Topics;
using EvteNex.ClientInterface.Client.Features.SessionTrees;
using EvteNex.ClientInterface.Client.Features.TimeSeries;
using EvteNex.ClientInterface.Client.Session;
using EvteNex.ClientInterface.Conversation.Conversation;

namespace EvteNex.ClientInterface.Services
{
    /// <summary>
    /// Represents an exception based on an <see cref="ErrorReason"/>.
    /// </summary>
    internal sealed class ErrorReasonException
        : Exception
    {
        /// <summary>
        /// Keys are the integer reason codes, not ErrorReason instances, so lookup ignores an
        /// ErrorReason's description and matches on code alone. Several codes share one exception
        /// type: NO_SUCH_TOPIC and MISSING_TOPIC both give NoSuchTopicException, and
        /// NOT_A_TIMESERIES_TOPIC and INCOMPATIBLE_UPDATE both give IncompatibleTopicException, so
        /// the API exception alone cannot tell these codes apart. A repeated code in this
        /// initializer would make Dictionary.Add throw during static initialization, which leaves
        /// the whole type unusable. The ReadOnlyDictionary wrapper stops callers of this field from
        /// changing the table.
        /// </summary>
        private static readonly ReadOnlyDictionary<int, Func<string, Exception>> CODE_TO_EXCEPTION =
                new ReadOnlyDictionary<int, Func<string, Exception>>(
                    new Dictionary<int, Func<string, Exception>>
                    {
                        {ErrorReason.ACCESS_DENIED.ReasonCode, message => new SessionSecurityException(message)},
                        {ErrorReason.NO_SUCH_TOPIC.ReasonCode, message => new NoSuchTopicException(message)},
                        {ErrorReason.MISSING_TOPIC.ReasonCode, message => new NoSuchTopicException(message)},
                        {
                            ErrorReason.NOT_A_TIMESERIES_TOPIC.ReasonCode,
                            message => new IncompatibleTopicException(message)
                        },
                        {ErrorReason.HANDLER_CONFLICT.ReasonCode, message => new HandlerConflictException(message)},
                        {
                            ErrorReason.INCOMPATIBLE_UPDATE.ReasonCode,
                            message => new IncompatibleTopicException(message)
                        },
                        {ErrorReason.UPDATE_FAILED.ReasonCode, message => new UpdateFailedException(message)},
                        {ErrorReason.NO_SUCH_EVENT.ReasonCode, message => new NoSuchEventException(message)},
                        {ErrorReason.NO_SUCH_SESSION.ReasonCode, message => new NoSuchSessionException(message)},
                        {ErrorReason.UNHANDLED_MESSAGE.ReasonCode, message => new UnhandledMessageException(message)},
                        {
                            ErrorReason.INCOMPATIBLE_DATATYPE.ReasonCode,
                            message => new IncompatibleDatatypeException(message)
                        },
                        {ErrorReason.REJECTED_REQUEST.ReasonCode, message => new RejectedRequestException(message)},
                        {ErrorReason.REQUEST_TIME_OUT.ReasonCode, message => new OperationCanceledException(message)},
                        {
                            ErrorReason.CLUSTER_REPARTITION.ReasonCode,
                            message => new ClusterRepartitionException(message)
                        },
                        {ErrorReason.CLUSTER_ROUTING.ReasonCode, message => new ClusterRoutingException(message)},
                        {
                            ErrorReason.TOPIC_EXISTS_MISMATCH.ReasonCode,
                            message => new ExistingTopicException(message)
                        },
                        {
                            ErrorReason.TOPIC_PATH_INVALID.ReasonCode,
                            message => new InvalidTopicPathException(message)
                        },
                        {
                            ErrorReason.TOPIC_SPECIFICATION_INVALID.ReasonCode,
                            message => new InvalidTopicSpecificationException(message)
                        },
                        {
                            ErrorReason.TOPIC_LICENSE_LIMIT.ReasonCode,
                            message => new TopicLicenseLimitException(message)
                        },
                        {
                            ErrorReason.INCOMPATIBLE_TOPIC_EXISTS.ReasonCode,
                            message => new IncompatibleExistingTopicException(message)
                        },
                        {
                            ErrorReason.UNEXPECTED_TOPIC_ADD_FAILURE.ReasonCode,
                            message => new AddTopicException(message)
                        },
                        {
                            ErrorReason.UNSATISFIED_CONSTRAINT.ReasonCode,
                            message => new UnsatisfiedConstraintException(message)
                        },
                        {
                            ErrorReason.EXCLUSIVE_UPDATER_CONFLICT.ReasonCode,
                            message => new ExclusiveUpdaterConflictException(message)
                        },
                        {
                            ErrorReason.INCOMPATIBLE_STATE.ReasonCode,
                            message => new IncompatibleTopicStateException(message)
                        },
                        {
                            ErrorReason.INVALID_UPDATE_STREAM.ReasonCode,
                            message => new InvalidUpdateStreamException(message)
                        },
                        {ErrorReason.INVALID_JSON_PATCH.ReasonCode, message => new InvalidPatchException(message)},
                        {ErrorReason.APPLY_PATCH_FAIL.ReasonCode, message => new FailedPatchException(message)},
                        {
                            ErrorReason.REMOTE_SERVER_EXISTS.ReasonCode,
                            message => new RemoteServerExistsException(message)
                        },
                        {
                            ErrorReason.INVALID_BRANCH_MAPPING.ReasonCode,
                            message => new InvalidBranchMappingException(message)
                        }
                    });

        /// <summary>
        /// Converts the underlying <see cref="ErrorReasonException"/> into the
        /// appropriate <see cref="Exception"/> for the API.
        /// </summary>
        /// <param name="exception">
        /// The <see cref="Exception"/> to convert.
        /// </param>
        /// <returns>
        /// The <see cref="Exception"/> for the API.
        /// </returns>
        public static Exception ToApiException(Exception exception)
        {
            // Only an ErrorReasonException is translated; any other exception falls through and is
            // returned unchanged.
            var errorReasonException = exception as ErrorReasonException;

            if (errorReasonException != null)
            {
                Func<string, Exception> factory;
                // For an unmapped code, the original exception is kept as the inner exception, so
                // its ErrorReason can still be reached from the SessionException.
                if (!CODE_TO_EXCEPTION.TryGetValue(errorReasonException.ErrorReason.ReasonCode, out factory))
                {
                    return new SessionException(exception.Message, exception);
                }

                // A mapped code produces a new exception whose message is the ErrorReason's text,
                // and the ErrorReasonException is not attached to it. For example, a NO_SUCH_TOPIC
                // reason becomes a NoSuchTopicException carrying that reason's ToString() output.
                return factory.Invoke(errorReasonException.ErrorReason.ToString());
            }

            // Non-translated exceptions, including ones that are already API exceptions, pass
            // through as they are.
            return exception;
        }

        /// <summary>
        /// Converts the specified <see cref="ErrorReason"/> into the
        /// appropriate <see cref="Exception"/> for the API.
        /// </summary>
        /// <param name="errorReason">The <see cref="ErrorReason"/> to convert.</param>
        /// <returns>The <see cref="Exception"/> for the API.</returns>
        public static Exception ToApiException(ErrorReason errorReason)
        {
            Func<string, Exception> factory;
            // Uses the same code lookup as the other overload, so a given reason yields the same
            // exception type on both paths.
            if (CODE_TO_EXCEPTION.TryGetValue(errorReason.ReasonCode, out factory))
            {
                return factory.Invoke(errorReason.ToString());
            }

            // An ErrorReasonException is created here only to serve as the inner exception. This
            // gives an unmapped bare reason the same SessionException shape as an unmapped
            // ErrorReasonException in the other overload.
            var errorReasonException = new ErrorReasonException(errorReason);
            return new SessionException(errorReasonException.Message, errorReasonException);
        }

        /// <summary>
        /// Convert a local exception to its corresponding <see cref="EvteNex.ClientInterface.Client.Callbacks.ErrorReason"/>.
        /// The conversion to locally produced exception does not always
        /// equate to the <see cref="EvteNex.ClientInterface.Client.Callbacks.ErrorReason"/>
        /// supplied by the server (e.g. a timeout).
        /// </summary>
        /// <param name="exception">The exception to convert.</param>
        /// <returns>The corresponding <see cref="EvteNex.ClientInterface.Client.Callbacks.ErrorReason"/>.</returns>
        public static ErrorReason ServiceExceptionToErrorReason(Exception exception)
        {
            // This check has to come before the delegation, because LocalExceptionToErrorReason
            // maps SessionClosedException to SESSION_CLOSED, while service handling reports it as
            // NO_SUCH_SESSION.
            if (exception is SessionClosedException)
            {
                return ErrorReason.NO_SUCH_SESSION;
            }
            return LocalExceptionToErrorReason(exception);
        }

        /// <summary>
        /// Convert a local exception to its corresponding <see cref="ErrorReason"/>.
        /// </summary>
        /// <param name="exception">The exception to convert.</param>
        /// <returns>The corresponding <see cref="ErrorReason"/>.</returns>
        public static ErrorReason LocalExceptionToErrorReason(
            Exception exception)
        {
            // A carried reason is returned as it is, even when its code has no entry in the
            // translation table.
            var errorReasonException = exception as ErrorReasonException;
            if (errorReasonException != null)
            {
                return errorReasonException.ErrorReason;
            }

            // The checks use `is`, so subclasses match too, and the first matching check decides
            // the reason.
            if (exception is SessionClosedException)
            {
                return ErrorReason.SESSION_CLOSED;
            }

            // OperationCanceledException, including subclasses such as TaskCanceledException, maps
            // to REQUEST_TIME_OUT. This mirrors the table, which turns REQUEST_TIME_OUT back into
            // OperationCanceledException.
            if (exception is OperationCanceledException)
            {
                return ErrorReason.REQUEST_TIME_OUT;
            }

            // An exception raised from a registered handler is reported as CALLBACK_EXCEPTION
            // instead of falling through to the COMMUNICATION_FAILURE default.
            if (exception is RegisteredHandlerException)
            {
                return ErrorReason.CALLBACK_EXCEPTION;
            }

            // Catch-all
            return ErrorReason.COMMUNICATION_FAILURE;
        }

        /// <summary>
        /// The <see cref="ErrorReason"/>.
        /// </summary>
        public ErrorReason ErrorReason { get; }

        /// <summary>
        /// Creates a new <see cref="ErrorReasonException"/> instance.
        /// </summary>
        /// <param name="errorReason">
        /// The <see cref="ErrorReason"/>.
        /// </param>
        public ErrorReasonException(ErrorReason errorReason)
            : base(errorReason?.ToString())
        {
            // The base constructor receives the reason's text through a null-conditional call, so
            // a null reason gives a null message here instead of throwing during construction.
            ErrorReason = errorReason;
        }
    }
}
