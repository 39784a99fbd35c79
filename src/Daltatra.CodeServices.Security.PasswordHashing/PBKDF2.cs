using System.Security.Cryptography;

namespace Daltatra.CodeServices.Security.PasswordHashing
{
	/// <summary>
	/// PBKDF2 key derivation; sizes are byte counts.
	/// </summary>
	public sealed class PBKDF2 : Rfc2898DeriveBytes
	{
		/// <summary>
		/// Draws a random salt of <paramref name="saltSize"/> bytes.
		/// </summary>
		public PBKDF2(string password, int saltSize, int iterations)
			: base(password, saltSize, iterations)
		{
		}

		public PBKDF2(string password, byte[] salt, int iterations)
			: base(password, salt, iterations)
		{
		}
	}
}
