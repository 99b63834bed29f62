// Stand-in for the Simple Sprite Packer asset's runtime atlas component (SimpleSpritePacker.SPInsRuntime):
// an atlas prefab carries it with its material and its sprites; sprites[name] finds a sprite by name (null if absent).
using System.Collections.Generic;
using UnityEngine;

namespace SimpleSpritePacker
{
    public class SPInsRuntime : MonoBehaviour
    {
        public class SpriteTable
        {
            public List<Sprite> list = new List<Sprite>();

            public Sprite this[string name]
            {
                get
                {
                    foreach (Sprite s in list)
                    {
                        if (s != null && s.name == name)
                        {
                            return s;
                        }
                    }
                    return null;
                }
            }
        }

        public Material mat;
        public SpriteTable sprites = new SpriteTable();
    }
}
