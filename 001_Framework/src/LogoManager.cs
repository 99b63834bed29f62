/*
 * Maps string keys to sprites through a pair of parallel lists that Unity can serialize. The lists
 * are turned into a dictionary on Awake, or on the first lookup if Awake has not run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LogoManager : MonoBehaviour
{
    public SerializableDictionary logos;

    public void Awake()
    {
        if (logos != null) logos.BuildCache();
    }

    [Serializable]
    public class SerializableDictionary
    {
        [SerializeField]
        List<string> keys = new List<string>();
        [SerializeField]
        List<Sprite> values = new List<Sprite>();
        Dictionary<string, Sprite> cache;

        public Sprite this[string key]
        {
            get
            {
                Sprite sprite = null;
                if (cache == null) BuildCache();
                // A key that is not found returns null.
                if (cache.TryGetValue(key, out sprite)) return sprite;
                else return sprite;
            }
        }

        public void BuildCache()
        {
            cache = new Dictionary<string, Sprite>();

            // Keys and values are paired by index, so a duplicate key makes Dictionary.Add throw.
            for (int i = 0; i != keys.Count; ++i)
                cache.Add(keys[i], values[i]);
        }

        public Dictionary<string, Sprite> GetCache()
        {
            return cache;
        }
    }
}
