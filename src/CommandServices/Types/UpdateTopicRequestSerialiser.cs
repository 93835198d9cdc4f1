/*
 * Serialises an update topic request as its topic path string followed by the update, and hands
 * the update to the injected UpdateSerialiser in both directions.
 */
namespace EvteNex.ClientInterface.CommandServices.Types
{
    using System.IO;

    using EvteNex.ClientInterface.Client.Content.Update;
    using EvteNex.DiffusionCore.Serialisation;
    using EvteNex.DiffusionCore.Serialisation.Encoding;

    class UpdateTopicRequestSerialiser : AbstractSerialiser<UpdateTopicRequest>
    {
        /// <summary>
        /// Used for both Write and Read, so the update is encoded and decoded by the same
        /// serialiser.
        /// </summary>
        private readonly UpdateSerialiser theUpdaterSerialiser;

        public UpdateTopicRequestSerialiser(UpdateSerialiser updateSerialiser)
        {
            this.theUpdaterSerialiser = updateSerialiser;
        }

        public override void Write(Stream output, UpdateTopicRequest value)
        {
            EncodedDataCodec.WriteString(
                output: output,
                value: value.TopicPath);
            this.theUpdaterSerialiser.Write(
                output: output,
                value: value.Update);
        }

        protected override UpdateTopicRequest ReadUnchecked(Stream input)
        {
            // Named arguments are evaluated in the order they are written, so the path is read
            // before the update, matching Write.
            return new UpdateTopicRequest(
                topicPath: EncodedDataCodec.ReadString(input),
                update: this.theUpdaterSerialiser.Read(input));
        }
    }
}
