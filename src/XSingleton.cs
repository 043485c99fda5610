/*
 * Instance finds a parameterless non-public instance constructor on T by reflection, invokes it on
 * first access and caches the result in a static field per closed generic type.
 */
using System;
using System.Reflection;

public abstract class XSingleton<T> where T : XSingleton<T>
{
	protected static T instance;

	protected XSingleton()
	{
	}

	public virtual void Create()
	{

	}

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				// Set before construction, so it stays true even if the constructor then throws.
				isActive = true;
                // Public constructors are excluded from this search, so a T that has only a public
                // parameterless one throws here.
                ConstructorInfo constructorInfo = Array.Find(typeof(T).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance), (ConstructorInfo c) => c.GetParameters().Length == 0);
				if (constructorInfo == null)
				{
					throw new Exception("Non-public ctor() not found!");
				}
				instance = ( constructorInfo.Invoke(null) as T);
			}
			return instance;
		}
	}
	public static bool isActive = false;
}
