/*
 * Holds an error code with its list of argument strings and compares two responses by code and by
 * argument content.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvteNex.ClientInterface.CommandServices.Commands
{
  internal class ErrorResponse
  {
    public int ErrorCode { get; private set; }

    public List<string> Arguments { get; private set; }

    public ErrorResponse(int errorCode, List<string> arguments)
    {
      ErrorCode = errorCode;
      Arguments = arguments;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      return HashCode.Combine(ErrorCode.GetHashCode(), HashCode.GetValueHashCode(Arguments));
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj)) return true;

      if (!(obj is ErrorResponse)) return false;

      var other = (ErrorResponse) obj;

      // SequenceEqual also checks order, so arguments ["a","b"] and ["b","a"] make unequal
      // responses.
      return ErrorCode == other.ErrorCode && Arguments.SequenceEqual(other.Arguments);
    }
  }
}
