using UnityEngine;

namespace woodman
{
    public static class Tools
    {
        public enum Flavor
        {
            LINEAR,
            SIN,
            COS,
            SMOOTH
        }

        /// <summary>
        /// Eases t (clamped to 0..1): SIN starts fast, COS starts slow, SMOOTH is slow at both ends.
        /// </summary>
        public static float Juice(float t, Flavor flavor)
        {
            t = Mathf.Clamp01(t);
            switch (flavor)
            {
                case Flavor.SIN:
                    return Mathf.Sin(t * Mathf.PI * 0.5f);
                case Flavor.COS:
                    return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
                case Flavor.SMOOTH:
                    return t * t * (3f - 2f * t);
                default:
                    return t;
            }
        }
    }
}
