using UnityEngine;

public class EndPoint : MonoBehaviour
{
    bool isGet;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// The isGet flag makes this fire only once per instance, even if the car enters again.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("赛车触发器："+other.attachedRigidbody.name);
        // Assumes the collider has an attached rigidbody; a collider without one would throw here.
        if (other.attachedRigidbody.name.Contains("CarParent") && !isGet)
        {
            
            isGet = true;
            // Always passes the first map segment, so it must be the one holding this end point.
            EndLessMapCreater.Instance.PassRemoveTrigger(EndLessMapCreater.Instance.mapRoot[0]);

            EndLessMapCreater.Instance.UpdateWeather();
        }
    }
}
