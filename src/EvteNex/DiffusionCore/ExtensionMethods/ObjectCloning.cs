/*
 * Deep-copies a value by round-tripping its object graph through BinaryFormatter in memory; every
 * type in the graph must be serialisable.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EvteNex.DiffusionCore.ExtensionMethods
{
    internal static class ObjectCloning
    {
        public static T DeepClone<T>(this T a)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, a);
                stream.Position = 0;
                return (T) formatter.Deserialize(stream);
            }
        }
    }
}
