using UnityEngine;

namespace woodman
{
    /// <summary>
    /// Holds a runner's blob shadow, so the course can hide it (template and guard).
    /// </summary>
    public class WoodManShadow : MonoBehaviour
    {
        public GameObject shadow;
    }
}
