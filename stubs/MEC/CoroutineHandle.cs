// Stand-in for MEC.CoroutineHandle (More Effective Coroutines): identifies one running coroutine.
namespace MEC
{
    public struct CoroutineHandle : System.IEquatable<CoroutineHandle>
    {
        readonly int _id;

        internal CoroutineHandle(int id) { _id = id; }

        internal int Id { get { return _id; } }
        public bool IsValid { get { return _id != 0; } }
        public bool IsRunning { get { return Timing.IsRunning(this); } }

        public bool Equals(CoroutineHandle other) { return _id == other._id; }
        public override bool Equals(object obj) { return obj is CoroutineHandle h && h._id == _id; }
        public override int GetHashCode() { return _id; }
        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) { return a._id == b._id; }
        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) { return a._id != b._id; }
    }
}
