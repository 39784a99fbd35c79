namespace Daltatra.CodeServices.Common
{
    using System;

    /// <summary>
    ///   A value which may be missing.
    /// </summary>
    /// <typeparam name="T">Value type.</typeparam>
    public struct Option<T>
    {
        private readonly T _value;

        internal Option(T value)
        {
            _value = value;
            HasValue = true;
        }

        /// <summary>
        ///   Whether there is a value.
        /// </summary>
        public bool HasValue { get; }

        /// <summary>
        ///   Gets the value; throws <see cref="InvalidOperationException"/> when there is none.
        /// </summary>
        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("The option has no value.");
                }
                return _value;
            }
        }
    }

    /// <summary>
    ///   Builds <see cref="Option{T}"/> values.
    /// </summary>
    public static class Option
    {
        /// <summary>
        ///   An option holding <paramref name="value"/>.
        /// </summary>
        public static Option<T> Some<T>(T value) => new Option<T>(value);

        /// <summary>
        ///   An option with no value.
        /// </summary>
        public static Option<T> None<T>() => default(Option<T>);
    }
}
