// Plain stand-in for Boo.Lang and UnityScript.Lang (Boo.Lang is not served by the registry; UnityScript.Lang is the engine maker's): generator bases, string addition, parseInt.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo { }

namespace Boo.Lang
{
    public abstract class GenericGenerator<T> : IEnumerable<T>
    {
        public abstract IEnumerator<T> GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>, IEnumerator
    {
        public int _state;
        protected T _current;
        public T Current => _current;
        object IEnumerator.Current => _current;
        public abstract bool MoveNext();
        public void Reset() => throw new NotSupportedException();
        public void Dispose() { }
        protected bool Yield(int state, T value) { _state = state; _current = value; return true; }
        protected bool YieldDefault(int state) => Yield(state, default);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string a, string b) => a + b;
        public static string op_Addition(string a, object b) => a + b;
    }
}

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static int parseInt(int i) => i;
    }
}
