// Stand-in for Steamworks.Callback<T> (Steamworks.NET): registers a handler for one kind of Steam callback.
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        static readonly List<Callback<T>> s_Registered = new List<Callback<T>>();
        DispatchDelegate m_Func;

        Callback(DispatchDelegate func) { m_Func = func; }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var cb = new Callback<T>(func);
            s_Registered.Add(cb);
            return cb;
        }

        /// <summary>Delivers a result to every registered handler (the stand-in Steam client calls this).</summary>
        internal static void Dispatch(T param)
        {
            foreach (var cb in s_Registered.ToArray()) cb.m_Func?.Invoke(param);
        }
    }
}
