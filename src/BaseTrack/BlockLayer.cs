using System.Collections.Generic;
using UnityEngine;

namespace BaseTrack
{
    // The full-screen layers that swallow input, newest on top.
    public static class BlockLayer
    {
        static readonly Stack<GameObject> s_Layers = new Stack<GameObject>();

        public static void Show(string name)
        {
            s_Layers.Push(new GameObject(name));
        }

        public static void Remove()
        {
            Object.Destroy(s_Layers.Pop());
        }
    }
}
