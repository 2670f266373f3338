using System;

// Token: 0x02000042 RID: 66
public abstract class Singleton<T> where T : Singleton<T>, new()
{
	// Token: 0x17000151 RID: 337
	// (get) Token: 0x060002C4 RID: 708 RVA: 0x00015C90 File Offset: 0x00013E90
	public static T Instance
	{
		get
		{
			object obj = Singleton<T>._sysLock;
			// The lock is taken on every read, so creation and Init run only once even on
			// concurrent first access.
			lock (obj)
			{
				if (Singleton<T>._instance == null)
				{
					Singleton<T>._instance = Activator.CreateInstance<T>();
					Singleton<T>._instance.Init();
				}
			}
			return Singleton<T>._instance;
		}
	}

	// Token: 0x060002C6 RID: 710 RVA: 0x00015CE8 File Offset: 0x00013EE8
	public virtual void Dispose()
	{
		// _instance stays set, so Instance keeps returning this same object after Dispose.
		this.UnInit();
	}

	// Token: 0x060002C7 RID: 711
	protected abstract void Init();

	// Token: 0x060002CA RID: 714
	protected abstract void UnInit();

	// Token: 0x04000188 RID: 392
	private static T _instance;

	// Token: 0x04000189 RID: 393
	private static object _sysLock = new object();
}
