/*
 * Base for internal content types; its input stream is a new MemoryStream over whatever ToBytes
 * returns.
 */
namespace EvteNex.ClientInterface.Content
{
    using System.IO;

    class AbstractContent : InternalContentType
    {
        public AbstractContent(InternalContentTypeEnum type, int code) 
            : base(type, code)
        {
        }

        public override Stream AsInputStream()
        {
            return new MemoryStream(this.ToBytes());
        }
    }
}
