/*
 * When CarGameController's ad button state is on at scene start, randomly gives some balls the ad
 * material and the "AdObj" tag; otherwise the balls are left as they are.
 */
using System;
using UnityEngine;

namespace woodman
{
    public class Level : MonoBehaviour
    {
        [Header("Positioning")]
        public GameObject[] span;
        public MeshRenderer[] balls;
        public Material noamlMat;
        public Material adMat;

        void Start()
        {
            if (CarGameController.Instance.GetAdBtnState())
            {
                Debug.Log("-----------屏蔽 ON------------");
                for (int i = 0; i < balls.Length; i++)
                {
                    // Integer Random.Range excludes the upper bound, so it returns 0 to 99 and
                    // only 51 to 99 pass, giving each ball a 49 in 100 chance.
                    if (UnityEngine.Random.Range(0,100) > 50)
                    {
                        balls[i].material = adMat;
                        balls[i].gameObject.tag = "AdObj";
                    }
                }
            } else
            {
                Debug.Log("-----------屏蔽 OFF------------");
            }

        }
    }
}
