namespace EvteNex.ClientInterface.Topics.Update
{
	using EvteNex.ClientInterface.Client.Features;

	/// <summary>Represents a patch request from the client to the server.</summary>
	internal sealed class ApplyJSONPatchRequest
	{
		/// <summary>The path of the topic (i.e. node in the tree) to update.</summary>
		public string Path { get; }

		/// <summary>The patch to apply.</summary>
		public string Patch { get; }

		/// <summary>The constraint on the update.</summary>
		public IUpdateConstraint Constraint { get; }

		/// <summary>Create an instance for the given input values.</summary>
		public ApplyJSONPatchRequest(string path, string patch, IUpdateConstraint constraint)
		{
			// All three fields are required so that Equals, GetHashCode and ToString can
			// dereference them without null checks.
			this.Path = path ?? throw new System.ArgumentNullException("path");
			this.Patch = patch ?? throw new System.ArgumentNullException("patch");
			this.Constraint = constraint ?? throw new System.ArgumentNullException("constraint");
		}
		
		/// <summary>Tests whether the new object is equal to this object.</summary>
		public override bool Equals(object obj)
		{
			if(this == obj)
			{
				return true;
			}

			// Two requests are equal only when the path, the patch text and the constraint all
			// match; the constraint is compared by its own Equals.
			if(obj is ApplyJSONPatchRequest applyJSONPatchRequest) 
			{
				return Path == applyJSONPatchRequest.Path && Patch == applyJSONPatchRequest.Patch && Constraint.Equals(applyJSONPatchRequest.Constraint);
			}

			return false;
		}

		/// <summary>Calculates the hash code for this object.</summary>
		public override int GetHashCode() => EvteNex.HashCode.Combine(Path.GetHashCode(), Patch.GetHashCode(), Constraint.GetHashCode());

		/// <summary>A human-readable string representation of this object.</summary>
		public override string ToString() => string.Format("Path=\"{0}\", Patch=\"{1}\", Constraint={2}", Path, Patch, Constraint);
	}
}
