/*
 * Hashes passwords with PBKDF2 and verifies them by recomputing the hash from the stored salt.
 * Each stored value is the salt bytes followed by the hash bytes, turned into a string through
 * code page 28591 (ISO-8859-1). The three counts are set once in the constructor and used by both
 * the hashing and the verification code.
 */
using PommaLabs.Thrower;
using System;
using System.Security.Cryptography;
using System.Linq;
using System.Text;

namespace Daltatra.CodeServices.Security.PasswordHashing
{
	public sealed class Pbkdf2PasswordHasher : AbstractPasswordHasher
	{
		private readonly int _hashBitCount;
		private readonly int _iterationCount;
		private readonly int _saltBitCount;

		public Pbkdf2PasswordHasher()
			: this (hashBitCount: DefaultHashBitCount, saltBitCount: DefaultSaltBitCount, iterationCount: DefaultIterationCount)
		{
		}

		public Pbkdf2PasswordHasher(int hashBitCount)
			: this (hashBitCount: hashBitCount, saltBitCount: DefaultSaltBitCount, iterationCount: DefaultIterationCount)
		{
		}

		public Pbkdf2PasswordHasher(int hashBitCount, int saltBitCount)
			: this (hashBitCount: hashBitCount, saltBitCount: saltBitCount, iterationCount: DefaultIterationCount)
		{
		}

		public Pbkdf2PasswordHasher(int hashBitCount, int saltBitCount, int iterationCount)
		{
			// Each count must be positive, and the two bit counts must also be multiples of 8;
			// otherwise an ArgumentOutOfRangeException is thrown.
			Raise<ArgumentOutOfRangeException>.IfNot(hashBitCount > 0 && hashBitCount % 8 == 0);
			Raise<ArgumentOutOfRangeException>.IfNot(saltBitCount > 0 && saltBitCount % 8 == 0);
			Raise<ArgumentOutOfRangeException>.IfNot(iterationCount > 0);
			_hashBitCount = hashBitCount;
			_saltBitCount = saltBitCount;
			_iterationCount = iterationCount;
		}

		public static int DefaultHashBitCount { get { return 512; } }
		public static int DefaultSaltBitCount { get { return 128; } }
		public static int DefaultIterationCount { get { return 10000; } }

		protected override string HashPasswordInternal(string password)
		{
			var pbkdf2 = new PBKDF2(password, _saltBitCount, _iterationCount);
			var hash = pbkdf2.GetBytes(_hashBitCount);
			var saltAndHash = pbkdf2.Salt;
			// Array.Resize gives the local a new, longer array holding the salt, so
			// pbkdf2.Salt.Length below still gives the original salt length, which is the offset
			// where the hash is written.
			Array.Resize(ref saltAndHash, saltAndHash.Length + hash.Length);
			Array.Copy(hash, 0, saltAndHash, pbkdf2.Salt.Length, hash.Length);
			// Code page 28591 maps each byte to one character and back, so the stored string can
			// be turned back into the same bytes.
			return Encoding.GetEncoding(28591).GetString(saltAndHash);
		}

		protected override Microsoft.AspNet.Identity.PasswordVerificationResult VerifyHashedPasswordInternal(string hashedPassword, string providedPassword)
		{
			var passwordBinary = Encoding.GetEncoding(28591).GetBytes(hashedPassword);
			// The stored value must be exactly the salt count plus the hash count long; with the
			// defaults that is 128 + 512 = 640, and any other length throws an ArgumentException.
			Raise<ArgumentException>.If(passwordBinary.Length != _saltBitCount + _hashBitCount);

			var salt = new byte[_saltBitCount];
			var hash = new byte[_hashBitCount];
			Array.Copy(passwordBinary, salt, salt.Length);
			// The salt is the leading part of the stored bytes and the hash follows it, the same
			// order that HashPasswordInternal writes.
			Array.Copy(passwordBinary, salt.Length, hash, 0, hash.Length);

			var pbkdf2 = new PBKDF2(providedPassword, salt, _iterationCount);
			var providedHash = pbkdf2.GetBytes(_hashBitCount);
			// Any difference between the stored hash and the hash of the provided password gives
			// Failed.
			if (!hash.SequenceEqual(providedHash))
			{
				return Microsoft.AspNet.Identity.PasswordVerificationResult.Failed;
			}
			return Microsoft.AspNet.Identity.PasswordVerificationResult.Success;
		}
	}
}
