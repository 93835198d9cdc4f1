namespace EvteNex.ClientInterface.Topics.Update
{
	using System.IO;
	using EvteNex.ClientInterface.Data;
	using EvteNex.ClientInterface.Topics.Update;
	using EvteNex.ClientInterface.TopicDetails.Details.Info;
	using EvteNex.DiffusionCore.Serialization;
	using EvteNex.DiffusionCore.Serialization.Encoding;
	
	/// <summary>Serializer that can write and read <see cref="AddAndSetTopicRequest"/> instances.</summary>
	internal sealed class AddAndSetTopicRequestSerializer : AbstractSerializer<AddAndSetTopicRequest>
	{
		/// <summary>Determines the serialized size of the given <paramref name="request"/>. Must precisely be equal to the length of the output
		/// produced by the instance method <see cref="Write(Stream, AddAndSetTopicRequest)"/> for the same input value.</summary>
		public static int GetSize(AddAndSetTopicRequest request)
		{
			// The 8 bytes are the two 4-byte length prefixes, one for the path and one for the
			// value; the path is counted by its UTF-8 encoded byte length, matching what Write emits.
			return 8
				+ System.Text.Encoding.UTF8.GetByteCount(request.Path)
				+ request.Value.Length
				+ TopicSpecificationSerializer.GetSize(request.Specification) 
				+ UpdateConstraintSerializer.GetSize(request.Constraint);
		}

		/// <summary>The serializer for <see cref="ITopicSpecification"/>.</summary>
		private readonly TopicSpecificationSerializer specificationSerializer;

		/// <summary>The <see cref="UpdateConstraintSerializer"/> to serialize the constraint.</summary>
		private readonly UpdateConstraintSerializer constraintSerializer;

		/// <summary>Create an instance with the given specification and constraint serializers.</summary>
		public AddAndSetTopicRequestSerializer(TopicSpecificationSerializer specificationSerializer, UpdateConstraintSerializer constraintSerializer)
		{
			// Both serializers are required because every request carries a specification and a
			// constraint to encode.
			this.specificationSerializer = specificationSerializer ?? throw new System.ArgumentNullException("specificationSerializer");
			this.constraintSerializer = constraintSerializer ?? throw new System.ArgumentNullException("constraintSerializer");
		}

		/// <summary>Writes the serialized form of the <paramref name="request"/> to the <paramref name="output"/>. The output must not be
		/// <see langword="null"/>. The <paramref name="request"/> must not be <see langword="null"/>.</summary>
		public override void Write(Stream output, AddAndSetTopicRequest request)
		{
			// The field order here is path, specification, value, constraint, and ReadUnchecked
			// must read in exactly this order or every later field is misread.
			EncodedDataCodec.WriteString(output, request.Path);
			specificationSerializer.Write(output, request.Specification);
			// The value is written as a 4-byte length followed by the raw bytes, so ReadBytes can
			// recover it without knowing the size in advance.
			EncodedDataCodec.WriteInt32(output, request.Value.Length);
			request.Value.CopyTo(output);
			constraintSerializer.Write(output, request.Constraint);
		}

		/// <summary>Reads a <see cref="AddAndSetTopicRequest"/> value from the <paramref name="input"/>. No other checks need to be
		/// performed on the input, except those to determine whether or not an end-of-file was encountered. Must not return
		/// <see langword="null"/>.</summary>
		protected override AddAndSetTopicRequest ReadUnchecked(Stream input)
		{
			string path = EncodedDataCodec.ReadString(input);
			EvteNex.ClientInterface.Client.Topics.Details.ITopicSpecification specification = this.specificationSerializer.Read(input);
			byte[] value = EncodedDataCodec.ReadBytes(input);
			EvteNex.ClientInterface.Client.Features.IUpdateConstraint constraint = constraintSerializer.Read(input);
			// The array is wrapped whole, from offset 0 to its full length, so the request's value
			// holds exactly the bytes that were read.
			return new AddAndSetTopicRequest(path, specification, new Bytes(value, 0, value.Length), constraint);
		}
	}
}
