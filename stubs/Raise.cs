// Stand-in for the guard library PommaLabs.Thrower, which no registry serves here.
// Only the members that this project calls: each throws the named exception when its condition calls for it.

using System;

namespace PommaLabs.Thrower
{
    /// <summary>
    ///   Guards that throw a given exception type.
    /// </summary>
    public static class Raise
    {
        public static ArgumentNullExceptionGuard ArgumentNullException { get; } = new ArgumentNullExceptionGuard();

        public static InvalidOperationExceptionGuard InvalidOperationException { get; } = new InvalidOperationExceptionGuard();

        public sealed class ArgumentNullExceptionGuard
        {
            public void IfIsNull<TArg>(TArg argument, string argumentName)
            {
                if (argument == null)
                {
                    throw new System.ArgumentNullException(argumentName);
                }
            }
        }

        public sealed class InvalidOperationExceptionGuard
        {
            public void IfNot(bool condition)
            {
                Raise<System.InvalidOperationException>.IfNot(condition);
            }
        }
    }

    /// <summary>
    ///   Guards that throw <typeparamref name="TException"/>.
    /// </summary>
    public static class Raise<TException> where TException : Exception, new()
    {
        public static void If(bool condition)
        {
            if (condition)
            {
                throw new TException();
            }
        }

        public static void IfNot(bool condition)
        {
            If(!condition);
        }
    }
}
