// Stand-in for the password-hasher contract of Microsoft.AspNet.Identity.Core, which no registry serves here.
// Only the members that this project uses.

namespace Microsoft.AspNet.Identity
{
    /// <summary>
    ///   The result of a password verification.
    /// </summary>
    public enum PasswordVerificationResult
    {
        Failed = 0,
        Success = 1,
        SuccessRehashNeeded = 2
    }

    /// <summary>
    ///   Hashes passwords and verifies them against a stored hash.
    /// </summary>
    public interface IPasswordHasher
    {
        string HashPassword(string password);

        PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword);
    }
}
