using UnityEngine;

namespace woodman
{
    /// <summary>
    /// The victory page's styled headline.
    /// </summary>
    public class SnazText : MonoBehaviour
    {
    }
}
