/*
 * Keeps a list of spare instances of a prefab, filled with poolCount copies by Initialize and
 * grown one at a time when PopFromPool finds it empty. PopFromPool takes items from the front of
 * the list without activating them, and PushToPool reparents, deactivates and appends them.
 * HideAll deactivates whatever is currently in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Dreamteck.Splines;

public class ObjectPool : MonoBehaviour
{
    public GameObject prefab;
    public int poolCount;

    public string poolItemName = string.Empty;

    private List<GameObject> poolList = new List<GameObject>();

    public void Initialize(Transform parent = null)
    {
        for (int i = 0; i < poolCount; i++)
        {
            poolList.Add(CreateItem(parent));
        }

        if(ObjectManager.usePreShow)
        {
            // With pre-show on, the new copies stay active for a 0.1-second tween interval and are
            // then all deactivated; without it they stay active, parked at local x -1000.
            Sequence sq = DOTween.Sequence();
            
            sq.AppendInterval(0.1f);
            sq.AppendCallback(() => 
            {
                for (int i = 0; i < poolList.Count; i++)
                {
                    poolList[i].SetActive(false);
                }
            });
        }
    }

    public void PushToPool(GameObject item, Transform parent = null)
    {
        if (parent != null)
        {
            item.transform.SetParent(parent);
        }
        else
        {
            item.transform.SetParent(this.transform);
        }

        item.SetActive(false);
        poolList.Add(item);
    }

    public GameObject PopFromPool(Transform parent = null)
    {
        if (poolList.Count == 0)
        {
            // An empty pool creates one extra item, so a pop never fails; that item comes back
            // active and under the given parent.
            poolList.Add(CreateItem(parent));
        }

        // Index 0 is the oldest entry, so items leave in the order they were added.
        GameObject result = poolList[0];
        poolList.RemoveAt(0);

        return result;
    }

    GameObject CreateItem(Transform parent = null)
    {
        GameObject g = Instantiate(prefab);
        g.name = poolItemName;

        g.transform.SetParent(parent);

        g.transform.localPosition = new Vector3(-1000.0f, 0.0f, 0.0f);

        // Any SplinePositioner is removed from each copy.
        SplinePositioner sp = g.GetComponent<SplinePositioner>();

        if (sp != null)
            Destroy(sp);

        return g;
    }

    public void HideAll()
    {
        // Only items still in the list are touched; popped items keep their state.
        for (int i = 0; i < poolList.Count; i++)
        {
            poolList[i].SetActive(false);
        }
    }
}
