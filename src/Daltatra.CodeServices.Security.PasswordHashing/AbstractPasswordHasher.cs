using Microsoft.AspNet.Identity;
using PommaLabs.Thrower;

namespace Daltatra.CodeServices.Security.PasswordHashing
{
	/// <summary>
	/// Base class of the password hashers: checks the arguments, then hands the work on to the
	/// subclass. Implements the ASP.NET Identity contract, so a hasher plugs into that framework.
	/// </summary>
	public abstract class AbstractPasswordHasher : IPasswordHasher
	{
		public string HashPassword(string password)
		{
			Raise.ArgumentNullException.IfIsNull(password, nameof(password));
			return HashPasswordInternal(password);
		}

		public PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
		{
			Raise.ArgumentNullException.IfIsNull(hashedPassword, nameof(hashedPassword));
			Raise.ArgumentNullException.IfIsNull(providedPassword, nameof(providedPassword));
			return VerifyHashedPasswordInternal(hashedPassword, providedPassword);
		}

		protected abstract string HashPasswordInternal(string password);

		protected abstract PasswordVerificationResult VerifyHashedPasswordInternal(string hashedPassword, string providedPassword);
	}
}
