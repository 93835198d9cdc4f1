using System;
using System.Collections.Generic;
using System.Linq;
using EvteNex.ClientInterface.Client.Security.Common;
using EvteNex.ClientInterface.Client.Types;

namespace EvteNex.ClientInterface.Client.Features.Metrics
{
	/// <summary>
	/// The result of a metric alert request.
	/// </summary>
	internal class SetMetricAlertResult
	{
		/// <summary>
		/// Any errors which occurred while processing the SetMetricAlert request
		/// </summary>
		public List<IErrorReport> Errors { get; set; }

		/// <summary>
		/// The list is kept as given; IsSuccess, Equals and GetHashCode require it to be non-null.
		/// </summary>
		public SetMetricAlertResult(List<IErrorReport> errors)
		{
			this.Errors = errors;
		}

		/// <summary>
		///	Indicates the SetMetricAlert response was a success - meaning that an empty Errors array was received
		/// </summary>
		/// <returns>true if no errors in the response, false otherwise.</returns>
		public bool IsSuccess()
		{
			// Success means the server returned zero error reports.
			return (Errors.Count == 0);
		}

		/// <summary>
		/// Compares this object to another object to determine equality.<para>
		/// Two <code>SetMetricAlertResult</code> objects are considered equal, if they have
		/// the same collection of errors.</para><para>
		/// A <code>SetMetricAlertResult</code> can only be equal to another <code>SetMetricAlertResult</code>.
		/// </para>
		/// </summary>
		/// <param name="obj">The object to compare against for equality.</param>
		/// <returns>Whether the two objects are equal, according to the semantics defined in this API.</returns>
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			if (obj == null)
			{
				return false;
			}
			// Exact type match, so a subclass instance never equals a base instance.
			if (this.GetType() != obj.GetType())
			{
				return false;
			}
			SetMetricAlertResult other = (SetMetricAlertResult) obj;
			// Errors are compared in order, so the same reports in a different order are unequal.
			if (!this.Errors.SequenceEqual(other.Errors))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// A hash code for this object.
		/// </summary>
		/// <return>the calculated hash code</return>
		public override int GetHashCode()
		{
			return HashCode.GetValueHashCode(this.Errors);
		}

		/// <summary>
		/// Returns a string representation for this object.
		/// </summary>
		/// <returns>A string representation of this object.</returns>
		public override string ToString()
		{
			return string.Format("SetMetricAlertResult [errors={0}]", Errors);
		}
	}
}
