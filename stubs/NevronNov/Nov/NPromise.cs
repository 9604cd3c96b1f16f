// Stands in for Nevron.Nov.NPromise and NUndefined: a promise runs its executor at once and keeps the value it is fulfilled with.
using System;

namespace Nevron.Nov
{
    public sealed class NUndefined
    {
        NUndefined()
        {
        }

        public static readonly NUndefined Instance = new NUndefined();
    }

    public class NPromise<T>
    {
        NPromise()
        {
        }

        public static NPromise<T> Create(Action<NPromise<T>> executor)
        {
            NPromise<T> promise = new NPromise<T>();
            executor(promise);
            return promise;
        }

        public bool IsFulfilled { get; private set; }
        public T Value { get; private set; }
        public int Code { get; private set; }

        public void Fulfill(T value, int code)
        {
            Value = value;
            Code = code;
            IsFulfilled = true;
        }
    }
}
