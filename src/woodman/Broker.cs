using System.Collections.Generic;

namespace woodman
{
    /// <summary>
    /// Event hub: Emit(e) calls Send(e) on every Listener subscribed under e. Listeners of an
    /// unloaded scene are dropped.
    /// </summary>
    public static class Broker
    {
        static Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

        public static void Sub(string e, Listener listener)
        {
            if (!listeners.ContainsKey(e))
            {
                listeners[e] = new List<Listener>();
            }
            listeners[e].Add(listener);
        }

        public static void Emit(string e)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(e, out list))
            {
                return;
            }
            list.RemoveAll(l => l == null);
            foreach (Listener l in list.ToArray())
            {
                l.Send(e);
            }
        }
    }
}
