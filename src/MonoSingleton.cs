using System.Linq;
using UnityEngine;

/// <summary>
/// Gives each manager one live instance: the one in the loaded scenes or kept across them, or one
/// made on a new object when there is none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // An exact type match comes first, so Player.Instance is never one of the AI
                // racers that derive from Player.
                T[] found = FindObjectsOfType<T>();
                instance = found.FirstOrDefault(x => x.GetType() == typeof(T)) ?? found.FirstOrDefault();
                if (instance == null)
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
