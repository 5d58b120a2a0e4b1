/*
 * Contract for copying an object's full state into an existing target instance.
 */
namespace SharedDataStructures
{
    public interface IDeepCopyTo<T> where T : class {
        void DeepCopyTo(T e);
    }
}
