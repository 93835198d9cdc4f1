namespace EvteNex.ClientInterface.Topics.Update
{
	using EvteNex.ClientInterface.Client.Features;

	/// <summary>An object returned from a JSON patch method that describes whether the patch was successful or failed.</summary>
	internal sealed class JSONPatchResult : IJSONPatchResult
	{
		/// <summary>The number of the operation that failed in the patch, or <see langword="null" /> if the patch was successful.</summary>
		public int? FailedOperation { get;}

		/// <summary>Constructs a patch result from the operation that failed, if any.</summary>
		public JSONPatchResult(int failedOperation)
		{
			// Any negative operation number means the patch succeeded and is stored as null; zero
			// or above names the operation that failed.
			FailedOperation = failedOperation >= 0 ? failedOperation : (int?)null;
		}

		/// <summary>Describes whether the patch was applied.</summary>
		public override string ToString()
		{
			if(FailedOperation.HasValue)
			{
				return string.Format("Patch failed on operation <{0}>.", FailedOperation.Value);
			}
			else
			{
				return "Patch applied successfully.";
			}
		}
	}
}
