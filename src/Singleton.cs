/// <summary>
/// A singleton without a prefab: Instance finds or creates it through SingletonPrefab (an object
/// named after the type, else a new one that survives scene loads) and runs Init once, when the
/// instance is created.
/// </summary>
public abstract class Singleton<T> : SingletonPrefab<T> where T : Singleton<T>
{
    public static new T Instance
    {
        get
        {
            bool create = !IsAwake;
            T instance = SingletonPrefab<T>.Instance;
            if (create)
            {
                instance.Init();
            }
            return instance;
        }
    }

    public abstract void Init();
}
