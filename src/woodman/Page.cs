using UnityEngine;

namespace woodman
{
    /// <summary>
    /// A full-screen page of the runner's UI (the victory page).
    /// </summary>
    public class Page : MonoBehaviour
    {
        public void Present()
        {
            gameObject.SetActive(true);
        }
    }
}
