using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one ObjectPool for each object of the current skin (balls, jump boxes, combos). Like the
/// track it is kept across scenes, and it is rebuilt whenever the skin changes.
/// </summary>
public class ObjectManager : MonoSingleton<ObjectManager>
{
    public static bool usePreShow = false;

    public int poolCount = 4;

    private List<ObjectPool> pools = new List<ObjectPool>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Init()
    {
        foreach (ObjectPool pool in pools)
            Destroy(pool.gameObject);
        pools.Clear();

        SkinInfo skin = MonoSingleton<SkinManager>.Instance.curSkinInfo;
        GameObject[] prefabs = new GameObject[] { skin.ball1, skin.ball2, skin.ball3, skin.ball4, skin.jumpbox1, skin.jumpbox2, skin.jumpbox3, skin.jumpbox4,
            skin.combo1, skin.combo2, skin.combo3, skin.combo4, skin.comboLR, skin.ballLR };
        foreach (GameObject prefab in prefabs)
        {
            GameObject holder = new GameObject(string.Format("Pool_{0}", prefab.name));
            holder.transform.SetParent(transform);
            ObjectPool pool = holder.AddComponent<ObjectPool>();
            pool.prefab = prefab;
            pool.poolCount = poolCount;
            pool.poolItemName = prefab.name;
            pool.Initialize(holder.transform);
            pools.Add(pool);
        }
    }

    public void HideAll()
    {
        foreach (ObjectPool pool in pools)
            pool.HideAll();
    }

    /// <summary>
    /// Colour 0 to 3 (red, green, yellow, purple) takes from the ball1 to ball4 pools.
    /// </summary>
    public GameObject PopBall(int color, Transform parent)
    {
        if (pools.Count == 0)
            return null;

        GameObject ball = pools[color].PopFromPool(parent);
        ball.transform.SetParent(parent);
        ball.SetActive(true);
        return ball;
    }

    public void PushBall(int color, GameObject ball)
    {
        if (pools.Count > color && pools[color] != null)
            pools[color].PushToPool(ball);
    }
}
