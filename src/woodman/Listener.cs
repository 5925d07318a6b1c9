/*
 * Registers this component with Broker under the event name e at Start; Send does nothing unless a
 * subclass overrides it.
 */
using UnityEngine;

namespace woodman
{
    public class Listener : MonoBehaviour
    {
        [Header("Listener")]
        public string e;
        public virtual void Send(string e)
        {
        }

        public virtual void Start()
        {
            Broker.Sub(e, this);
            Debug.Log("subscribed");
        }

    }
}
