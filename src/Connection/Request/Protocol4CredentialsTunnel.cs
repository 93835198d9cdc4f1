/*
 * Converts credentials to and from a Base64 string through the credentials serializer, so that
 * they can travel as text.
 */
using System;
using System.IO;
using EvteNex.ClientInterface.CommandServices.Security;
using EvteNex.DiffusionCore.Client.Types;
using EvteNex.DiffusionCore.Serialization;

namespace EvteNex.ClientInterface.Connection.Request
{
	static class Protocol4CredentialsTunnel
	{
		private static readonly ISerializer<ICredentials> SERIALIZER = new CredentialsSerializer();

		public static string EncodeAsString(ICredentials credentials)
		{
			string result;
			using (var output = new MemoryStream())
			{
				try
				{
					SERIALIZER.Write(output, credentials);
				}
				catch (Exception e)
				{
					// Any serializer failure becomes an InvalidOperationException that carries
					// only the original message.
					throw new InvalidOperationException(e.Message);
				}
				result = Convert.ToBase64String(output.ToArray());
			}
			return result;
		}

		public static ICredentials DecodeFromString(String s)
		{
			// Null or empty text means no credentials and is not an error; text that is not valid
			// Base64 makes Convert.FromBase64String throw FormatException.
			if (string.IsNullOrEmpty(s))
			{
				return Credentials.NO_CREDENTIALS;
			}

			ICredentials credentials;
			using (MemoryStream input = new MemoryStream(Convert.FromBase64String(s)))
			{
				credentials = SERIALIZER.Read(input);
			}
			return credentials;
		}
	}
}
