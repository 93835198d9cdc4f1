/*
 * Internal string content that decodes its bytes once as UTF-8, keeps the text, and re-encodes it
 * on each ToBytes call; equality and hashing go by the text.
 */
namespace EvteNex.ClientInterface.Content
{
    class StringContent : AbstractContent
    {
        public string Value { get; private set; }

        public StringContent(byte[] bytes)
            : base(InternalContentTypeEnum.STRING, 1)
        {
            Value = System.Text.Encoding.UTF8.GetString(bytes);
        }

        public override byte[] ToBytes()
        {
            // Re-encoding gives a new array on each call, and bytes that were not valid UTF-8 do
            // not come back unchanged.
            return System.Text.Encoding.UTF8.GetBytes(Value);
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH, this.Value);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            StringContent that = obj as StringContent;
            return that != null && this.Value.Equals(that.Value);
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
