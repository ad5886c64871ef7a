/// <summary>
/// The same lazily made single instance as PgSingleton, under the name CamCheckPlugin's callers use.
/// </summary>
public class Singleton<T> : PgSingleton<T> where T : class, new()
{
}
