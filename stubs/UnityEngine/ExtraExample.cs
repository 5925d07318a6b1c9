// Stand-in for the Unity engine: the scene's root objects (inactive included), as the host's
// SceneKit.Find needs them (Unity: Scene.GetRootGameObjects).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static GameObject[] Roots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (go && go.transform.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }
}
