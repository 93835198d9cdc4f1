namespace EvteNex.ClientInterface.Topics.Update
{
	using System.IO;
	using EvteNex.DiffusionCore.Serialization;
	using EvteNex.DiffusionCore.Serialization.Encoding;

	/// <summary>Serializer that can write and read <see cref="ApplyJSONPatchRequest"/> instances.</summary>
	internal sealed class ApplyJSONPatchRequestSerializer : AbstractSerializer<ApplyJSONPatchRequest>
	{
		/// <summary>The serializer for <see cref="UpdateConstraintSerializer"/> instances.</summary>
		private readonly UpdateConstraintSerializer updateConstraintSerializer;

		/// <summary>Constructs a request serializer instance.</summary>
		public ApplyJSONPatchRequestSerializer(
			UpdateConstraintSerializer updateConstraintSerializer)
		{
			// No null check is made here, so a null serializer only fails later, when the
			// constraint is read or written.
			this.updateConstraintSerializer = updateConstraintSerializer;
		}

		/// <summary>Reads a <see cref="ApplyJSONPatchRequest"/> value from the <paramref name="input"/> stream.</summary>
		protected override ApplyJSONPatchRequest ReadUnchecked(Stream input)
		{
			// Reading must follow the order Write uses: path, then patch, then constraint.
			string path = EncodedDataCodec.ReadString(input);
			string patch = EncodedDataCodec.ReadString(input);
			EvteNex.ClientInterface.Client.Features.IUpdateConstraint constraint = updateConstraintSerializer.Read(input);
			return new ApplyJSONPatchRequest(path, patch, constraint);
		}

		/// <summary>Writes the serialized form of <paramref name="value"/> to the <paramref name="output"/> stream.</summary>
		public override void Write(Stream output, ApplyJSONPatchRequest value)
		{
			// The patch is written as a length-prefixed string in the same way as the path.
			EncodedDataCodec.WriteString(output, value.Path);
			EncodedDataCodec.WriteString(output, value.Patch);
			updateConstraintSerializer.Write(output, value.Constraint);
		}
	}
}
