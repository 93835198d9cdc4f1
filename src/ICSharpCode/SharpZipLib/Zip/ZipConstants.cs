using System;

namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Determines how Zip64 extensions are used.
	/// </summary>
	public enum UseZip64
	{
		/// <summary>
		/// Zip64 is never used.
		/// </summary>
		Off,

		/// <summary>
		/// Zip64 is always used.
		/// </summary>
		On,

		/// <summary>
		/// Zip64 is used when it is required.
		/// </summary>
		Dynamic,
	}

	/// <summary>
	/// The compression methods of zip entries.
	/// </summary>
	public enum CompressionMethod
	{
		/// <summary>
		/// No compression.
		/// </summary>
		Stored = 0,

		/// <summary>
		/// Deflate compression.
		/// </summary>
		Deflated = 8,

		/// <summary>
		/// Deflate64 compression.
		/// </summary>
		Deflate64 = 9,

		/// <summary>
		/// BZip2 compression.
		/// </summary>
		BZip2 = 12,

		/// <summary>
		/// WinZip AES encryption marker.
		/// </summary>
		WinZipAES = 99,
	}

	/// <summary>
	/// Identifiers of encryption algorithms.
	/// </summary>
	public enum EncryptionAlgorithm
	{
		/// <summary>
		/// No encryption.
		/// </summary>
		None = 0,

		/// <summary>
		/// Classic PKZIP encryption.
		/// </summary>
		PkzipClassic = 1,

		/// <summary>
		/// DES.
		/// </summary>
		Des = 0x6601,

		/// <summary>
		/// RC2.
		/// </summary>
		RC2 = 0x6602,

		/// <summary>
		/// Triple DES with a 168 bit key.
		/// </summary>
		TripleDes168 = 0x6603,

		/// <summary>
		/// Triple DES with a 112 bit key.
		/// </summary>
		TripleDes112 = 0x6609,

		/// <summary>
		/// AES with a 128 bit key.
		/// </summary>
		Aes128 = 0x660e,

		/// <summary>
		/// AES with a 192 bit key.
		/// </summary>
		Aes192 = 0x660f,

		/// <summary>
		/// AES with a 256 bit key.
		/// </summary>
		Aes256 = 0x6610,

		/// <summary>
		/// Corrected RC2.
		/// </summary>
		RC2Corrected = 0x6702,

		/// <summary>
		/// Blowfish.
		/// </summary>
		Blowfish = 0x6720,

		/// <summary>
		/// Twofish.
		/// </summary>
		Twofish = 0x6721,

		/// <summary>
		/// RC4.
		/// </summary>
		RC4 = 0x6801,

		/// <summary>
		/// Unknown algorithm.
		/// </summary>
		Unknown = 0xffff,
	}

	/// <summary>
	/// The general purpose bit flags of a zip entry.
	/// </summary>
	[Flags]
	public enum GeneralBitFlags
	{
		/// <summary>
		/// The entry is encrypted.
		/// </summary>
		Encrypted = 0x0001,

		/// <summary>
		/// Bits used by the compression method.
		/// </summary>
		Method = 0x0006,

		/// <summary>
		/// Sizes and CRC are held in a trailing descriptor.
		/// </summary>
		Descriptor = 0x0008,

		/// <summary>
		/// Reserved.
		/// </summary>
		ReservedPKware4 = 0x0010,

		/// <summary>
		/// The entry holds patched data.
		/// </summary>
		Patched = 0x0020,

		/// <summary>
		/// Strong encryption is used.
		/// </summary>
		StrongEncryption = 0x0040,

		/// <summary>
		/// Unused.
		/// </summary>
		Unused7 = 0x0080,

		/// <summary>
		/// Unused.
		/// </summary>
		Unused8 = 0x0100,

		/// <summary>
		/// Unused.
		/// </summary>
		Unused9 = 0x0200,

		/// <summary>
		/// Unused.
		/// </summary>
		Unused10 = 0x0400,

		/// <summary>
		/// Names and comments are UTF-8 encoded.
		/// </summary>
		UnicodeText = 0x0800,

		/// <summary>
		/// Enhanced compression.
		/// </summary>
		EnhancedCompress = 0x1000,

		/// <summary>
		/// Local header values are masked.
		/// </summary>
		HeaderMasked = 0x2000,

		/// <summary>
		/// Reserved.
		/// </summary>
		ReservedPkware14 = 0x4000,

		/// <summary>
		/// Reserved.
		/// </summary>
		ReservedPkware15 = 0x8000,
	}
}
