/// <summary>
/// Lazily creates one shared T under a lock on first Instance access, then calls Init on it.
/// Dispose only runs UnInit.
/// </summary>
public abstract class Singleton<T> where T : Singleton<T>, new()
{
	public static T Instance
	{
		get
		{
			lock (_sysLock)
			{
				if (_instance == null)
				{
					_instance = new T();
					_instance.Init();
				}
			}
			return _instance;
		}
	}

	public virtual void Dispose()
	{
		this.UnInit();
	}

	protected abstract void Init();

	protected abstract void UnInit();

	private static T _instance;

	private static object _sysLock = new object();
}
