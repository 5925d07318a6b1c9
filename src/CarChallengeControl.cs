/*
 * Drives a level's day/night lighting and weather effects. InitLight creates the two headlight
 * instances that the light-toggling methods later show and hide, so it has to run first; only
 * SetLightNoTweener checks for missing lights. camColor holds the daytime camera background and is
 * restored whenever night ends. The tweened methods use DOTween to fade the directional light and
 * the camera background over one second. NormalModelWeather picks a weather for each level and
 * hands it to ChangeWeather, which stops the weather sound, sets the lights and shows at most one
 * weather object.
 */
using UnityEngine;
using DG.Tweening;

public class CarChallengeControl : MonoBehaviour
{
    public Light dirLight;
    public Camera cam;
    public Transform frontLight1Parent, frontLight2Parent;
    public Transform light1, light2;
    public GameObject lightPrefab;
    public GameObject[] weatherObjs;
    private bool lightState;
    private Color camColor;

    void Start()
    {
    }

    /// <summary>
    /// Destroys any earlier headlights at once, so repeated calls leave only one pair. Each prefab
    /// copy is first placed at the local pose of the Front1 or Front2 child, then moved up to the
    /// car's parent while keeping its world pose. The lights start hidden.
    /// </summary>
    public void InitLight(Transform carlight)
    {
        if (light1 != null)
        {
            DestroyImmediate(light1.gameObject);
        }

        if (light2 != null)
        {
            DestroyImmediate(light2.gameObject);
        }
        camColor = cam.backgroundColor;
        frontLight1Parent = carlight.Find("Front1");
        frontLight2Parent = carlight.Find("Front2");
        light1 = GameObject.Instantiate(lightPrefab, frontLight1Parent, false).transform;
        light2 = GameObject.Instantiate(lightPrefab, frontLight2Parent, false).transform;
        light1.SetParent(carlight.parent);
        light2.SetParent(carlight.parent);
        light1.gameObject.SetActive(false);
        light2.gameObject.SetActive(false);
    }

    public void UpdateCamColor()
    {
        camColor = cam.backgroundColor;
    }

	/// <summary>
	/// Shows only weatherObjs[id] and hides the rest, so an id outside the array hides them all;
	/// isAllClose hides every object whatever id is.
	/// </summary>
	public void UpdateWeather(int id, bool isAllClose = false)
	{
        if (isAllClose)
        {
            for (int i = 0; i < weatherObjs.Length; i++)
            {
                weatherObjs[i].SetActive(false);
            }
            return;
        }
        for (int i = 0; i < weatherObjs.Length; i++)
        {
            if(id == i)
            {
                weatherObjs[i].SetActive(true);
            }
            else
            {
                weatherObjs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The headlights switch only when the camera fade completes, a second later. Ending night
    /// fades back to the saved camColor.
    /// </summary>
    public void SetLightState(bool lightstate)
    {

        if (lightstate)
        {
            dirLight.DOColor(Color.black, 1);
            cam.DOColor(Color.black, 1).OnComplete(() => {

                light1.gameObject.SetActive(lightstate);
                light2.gameObject.SetActive(lightstate);
            });
        }
        else
        {
            dirLight.DOColor(Color.white, 1);
            cam.DOColor(camColor, 1).OnComplete(() => {

                light1.gameObject.SetActive(lightstate);
                light2.gameObject.SetActive(lightstate);
            });
        }
    }

    /// <summary>
    /// Does nothing for true. For false it refreshes camColor once the fade completes, when the
    /// background should already equal it.
    /// </summary>
    public void SetLight(bool lightstate)
    {
        if (!lightstate)
        {
            cam.DOColor(camColor, 1);
            dirLight.DOColor(Color.white, 1).OnComplete(() =>
            {
                light1.gameObject.SetActive(lightstate);
                light2.gameObject.SetActive(lightstate);
                UpdateCamColor();
            });
        }
    }

    /// <summary>
    /// Instant version with no tween. It leaves the camera background as it is and works before
    /// InitLight, since the lights are null-checked.
    /// </summary>
    public void SetLightNoTweener(bool state)
    {
        if (state)
        {
            dirLight.color = Color.black;
        }
        else
        {
            dirLight.color = Color.white;
        }

        if (light1 != null)
        {
            light1.gameObject.SetActive(state);
        }
        if (light2 != null)
        {
            light2.gameObject.SetActive(state);
        }
    }

    /// <summary>
    /// lightState is changed only here, so it does not follow the bool overloads above.
    /// </summary>
    public void SetLightState()
    {
        lightState = !lightState;
        light1.gameObject.SetActive(lightState);
        light2.gameObject.SetActive(lightState);

        if (lightState)
        {
            dirLight.color = Color.black;
            cam.backgroundColor = Color.black;
        }
        else
        {
            dirLight.color = Color.white;
            cam.backgroundColor = camColor;
        }
    }

    private int weatherTimes;
    /// <summary>
    /// Levels below 30, and levels not divisible by 5, get normal weather and return 0.
    /// weatherTimes starts at 0 and persists across calls, so levels 30, 35, 40, 45 and 50 give 1,
    /// 2, 3, 4 and 1.
    /// </summary>
    public int NormalModelWeather(int levelid)
    {
        if (levelid >= 30)
        {
            //普通关卡
            if (levelid % 5 == 0)
            {
                //普通关卡内会出现天气
                weatherTimes++;
                Debug.Log("----------------" + levelid + "cieshu " + weatherTimes);
                // Wraps 5 back to 1, so this branch never returns 0.
                if (weatherTimes > 4)
                {
                    weatherTimes = 1;
                }
                ChangeWeather((WeatherType)weatherTimes);
                return weatherTimes;
            }
            else
            {
                ChangeWeather(WeatherType.normal);
                UpdateWeather(0, true);
                return 0;
            }
        }
        else
        {
            ChangeWeather(WeatherType.normal);
            UpdateWeather(0, true);
            return 0;
        }
    }
    /// <summary>
    /// Night hides all weather objects. Rain, snow and wind show objects 0, 1 and 2, each with its
    /// own looping sound. An unlisted type only stops the sound.
    /// </summary>
    public void ChangeWeather(WeatherType weathertype)
    {
        SoundControl.Instance.StopWeatherBG();

        switch (weathertype)
		{
			case WeatherType.normal:
				//工厂关卡 保持正常
				SetLight(false);
				UpdateWeather(0, true);
				break;
			case WeatherType.night:
                //工厂关卡 夜晚模式
                SetLightState(true);
                UpdateWeather(0, true);
                break;
            case WeatherType.rain:
                //工厂关卡 下雨
                SoundControl.Instance.PlaySoundWeatherBG("sound_water", 1f);
                SetLight(false);
                UpdateWeather(0, false);
                break;
            case WeatherType.snow:
                SoundControl.Instance.PlaySoundWeatherBG("sound_wind", 1f);
                //工厂关卡 小雪
                SetLight(false);
                UpdateWeather(1, false);
                break;
            case WeatherType.wind:
                SoundControl.Instance.PlaySoundWeatherBG("sound_wind", 1f);
                //工厂关卡 大风
                SetLight(false);
                UpdateWeather(2, false);
                break;
            default:
				break;
		}
    }
}
