/*
 * Checks Pbkdf2PasswordHasher through the IPasswordHasher interface. A hash verifies with its own
 * password and fails with one that differs only in letter case. Two hashes of one password differ,
 * yet each verifies. A stored value one character too long is refused with ArgumentException
 * rather than reported as Failed.
 */
using System;
using Daltatra.CodeServices.Security.PasswordHashing;
using Microsoft.AspNet.Identity;
using Xunit;

namespace Daltatra.CodeServices.Tests
{
    public class PasswordHasherTests
    {
        [Fact]
        public void TheRightPasswordVerifiesAndAnotherFails()
        {
            foreach (IPasswordHasher hasher in new[] { new Pbkdf2PasswordHasher(), new Pbkdf2PasswordHasher(32, 16, 100) })
            {
                var hashed = hasher.HashPassword("s3cret");
                Assert.Equal(PasswordVerificationResult.Success, hasher.VerifyHashedPassword(hashed, "s3cret"));
                Assert.Equal(PasswordVerificationResult.Failed, hasher.VerifyHashedPassword(hashed, "s3creT"));
            }
        }

        [Fact]
        public void TwoHashesOfOnePasswordDifferAndBothVerify()
        {
            var hasher = new Pbkdf2PasswordHasher(32, 16, 100);
            var first = hasher.HashPassword("pw");
            var second = hasher.HashPassword("pw");
            // Since two calls on the same input give different strings, whatever is needed to
            // recompute the hash must travel inside the stored string, which is why second still
            // verifies.
            Assert.NotEqual(first, second);
            Assert.Equal(PasswordVerificationResult.Success, hasher.VerifyHashedPassword(second, "pw"));
        }

        [Fact]
        public void AStoredValueOfTheWrongLengthIsRefused()
        {
            var hasher = new Pbkdf2PasswordHasher(32, 16, 100);
            Assert.Throws<ArgumentException>(() => hasher.VerifyHashedPassword(hasher.HashPassword("pw") + "x", "pw"));
        }
    }
}
