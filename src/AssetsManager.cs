using UnityEngine;

/// <summary>
/// Creates objects from prefabs, either by Resources path or from a prefab object.
/// </summary>
public class AssetsManager : Unity_Singleton<AssetsManager>
{
    /// <summary>
    /// Instantiates the prefab at the Resources path and returns its T.
    /// </summary>
    public T Load<T>(string path) where T : Component
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        return CreateGameObject<T>(prefab);
    }

    public T CreateGameObject<T>(GameObject prefab) where T : Component
    {
        GameObject createObject = Instantiate(prefab) as GameObject;
        return createObject.GetComponent<T>();
    }
}
