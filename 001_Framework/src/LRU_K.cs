/*
 * A two-tier cache of values. A value seen once waits in a history queue, and a second push moves
 * it into an LRU segment. In both lists index 0 holds the oldest entry. OnNodeRemove fires only on
 * eviction, not on Remove, and the hit counters feed ToString.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class LRU_K<T>
{
    public Action<T> OnNodeRemove;
    int queueCapcity;
    int lruCapcity;  
    int k;
 
    List<T> queueList;
    List<T> lruList;

    public int hitCount = 0;
    public int totalCount = 0;

    public LRU_K(int queueCapcity, int lruCapcity, int k=2)
    {
        this.queueCapcity = queueCapcity;
        this.lruCapcity = lruCapcity;
        this.k = k;
        this.queueList = new List<T>(queueCapcity);
        this.lruList = new List<T>(lruCapcity);
    }

    public void Push(T  value)
    {
        totalCount++;
        // Membership uses the value's equality, and Remove also removes it from the history queue.
        if (queueList.Remove(value))//命中历史队列,移入缓存段
        {
            if (lruList.Count >= lruCapcity)//缓存段已满,移除最久未使用的元素
            {
                OnCacheRemove(lruList[0]);
                lruList.RemoveAt(0);
            }
            lruList.Add(value);
            hitCount++;
        }
        else if (lruList.Remove(value))//命中缓存段
        {            
            // Moving the value to the end marks it as the most recently used.
            lruList.Add(value); 
            hitCount++;
        }
        else if (queueList.Count >= queueCapcity)//1.历史队列已满,移除最早的元素
        {
            // The oldest value in the history queue is evicted to make room.
            OnCacheRemove(queueList[0]);
            queueList.RemoveAt(0);
            queueList.Add(value);//2.然后添加到队列尾部
        }
        else 
        {
            queueList.Add(value);//3.没满直接添加
        }
    }



    public bool Remove(T value)
    {
        // The history queue is checked first, and no removal callback fires.
        return queueList.Remove(value) || lruList.Remove(value);
    }

    private void OnCacheRemove(T vlaue)
    {
        if (OnNodeRemove!=null)
            OnNodeRemove(vlaue);
    }

    public override string ToString()
    {
        // For example, 3 hits out of 4 pushes give "3/4 75.0%".
        return string.Format("{0}/{1} {2}%", hitCount, totalCount, ((float)hitCount*100f/ totalCount).ToString("0.0"));
    }
}
