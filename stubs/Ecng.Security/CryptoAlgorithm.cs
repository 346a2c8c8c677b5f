// Stand-in for the maker's Ecng.Security library: signature checks and hashing on the platform's crypto.
namespace Ecng.Security
{
	using System;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// Algorithm kinds.
	/// </summary>
	public enum AlgorithmTypes
	{
		/// <summary>
		/// A one-way hash.
		/// </summary>
		Hash,
	}

	/// <summary>
	/// A crypto algorithm: a public-key verifier or a hash.
	/// </summary>
	public class CryptoAlgorithm
	{
		private readonly RSA _rsa;

		private CryptoAlgorithm(RSA rsa)
		{
			_rsa = rsa;
		}

		/// <summary>
		/// A verifier for signatures made with the private key that matches the public key (RSA key XML, SubjectPublicKeyInfo or PKCS#1).
		/// A key that cannot be loaded gives a verifier that accepts nothing.
		/// </summary>
		public static CryptoAlgorithm CreateAssymetricVerifier(byte[] publicKey)
		{
			try
			{
				var rsa = RSA.Create();
				var text = Encoding.UTF8.GetString(publicKey).Trim();

				if (text.StartsWith("<"))
					rsa.FromXmlString(text);
				else
				{
					try
					{
						rsa.ImportSubjectPublicKeyInfo(publicKey, out _);
					}
					catch (CryptographicException)
					{
						rsa.ImportRSAPublicKey(publicKey, out _);
					}
				}

				return new CryptoAlgorithm(rsa);
			}
			catch (Exception)
			{
				return new CryptoAlgorithm(null);
			}
		}

		/// <summary>
		/// Create an algorithm of the given type.
		/// </summary>
		public static CryptoAlgorithm Create(AlgorithmTypes type)
		{
			if (type != AlgorithmTypes.Hash)
				throw new ArgumentOutOfRangeException(nameof(type));

			return new CryptoAlgorithm(null);
		}

		/// <summary>
		/// Whether the signature was made over the data with the private key of this verifier.
		/// </summary>
		public bool VerifySignature(byte[] data, byte[] signature)
		{
			if (_rsa == null || data == null || signature == null)
				return false;

			try
			{
				return _rsa.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The one-way hash (SHA-256) of the data.
		/// </summary>
		public byte[] Encrypt(byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException(nameof(data));

			return SHA256.HashData(data);
		}
	}
}
