/// <summary>
/// Plain singleton: the one instance is made with new T() when first used.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;

    public static T Instance => instance ??= new T();
}
