/*
 * Generic MonoBehaviour singleton: Instance returns the cached object, else finds one in the
 * scene, else adds the component to a GameObject named after the type, creating that object if
 * none exists. Awake destroys extra copies and sets isActive; OnDestroy clears the cache so that
 * the next access searches again.
 */
using UnityEngine;

public abstract class XMonoSingleton<T> : MonoBehaviour where T : XMonoSingleton<T>
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();

                // With more than one copy in the scene, the first one found is cached and returned
                // without creating anything.
                if(FindObjectsOfType<T>().Length > 1 )
                {
                    return instance;
                }

                if (instance == null)
                {
                    string instanceName = typeof(T).Name;
                    GameObject instanceGO = GameObject.Find(instanceName);

                    if (instanceGO == null)
                        instanceGO = new GameObject(instanceName);

                    instance = instanceGO.AddComponent<T>();
                }
            }

            return instance;
        }
    }

    public static bool isActive = false;

    void Awake()
    {
        // Instance is resolved first, so the copy FindObjectOfType returns stays and the others
        // destroy themselves.
        if (FindObjectsOfType<T>().Length > 1 && Instance != this)
        {
            // Only a duplicate of the kept instance goes; it removes the whole GameObject,
            // including any other components on it.
            Destroy(this.gameObject);
            return;
        }
        XMonoSingleton<T>.isActive = true;
    }
    public void Create()
    {
    }

    protected virtual void OnDestroy()
    {
        // Any copy's OnDestroy clears the cache, a destroyed duplicate included, so the next
        // Instance access searches the scene again.
        instance = null;
    }
}
