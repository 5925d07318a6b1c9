/*
 * When enabled, waits a random 2 to 5 seconds before flashing the scene's "Directional Light" and
 * playing a thunder sound. The flash tweens intensity from startValue to endValue twice. Once it
 * finishes, another delay is scheduled, so flashes repeat. Disabling or destroying cancels the
 * timer and tween and restores the intensity saved at the last flash.
 */
using UnityEngine;
using DG.Tweening;

public class Lightning : MonoBehaviour
{
	private float defaultValue;//默认平行光
	public float startValue;//开始值
	public float endValue;//终点值
	public float singletime;//单次闪电时长
	public AnimationCurve curve;

	const string timerName = "LightningTimer";
	Light sunLight;
	Tween t;

	void OnDestroy ()
	{
		EndLightning ();
	}

	void OnEnable ()
	{
		// Random.Range with ints excludes the maximum, so the delay is 2, 3, 4 or 5 seconds.
		TimerManager.AddDelayTimer (timerName, Random.Range (2, 6), StartLightning);
	}

	public void StartLightning (object[] args)
	{
		if (sunLight == null)
		{
			GameObject go = GameObject.Find ("Directional Light");
			sunLight = go.GetComponent<Light> ();
		}
		// Captured on every flash so EndLightning can restore it.
		defaultValue = sunLight.intensity;
		SetLight ();
		SoundControl.Instance.PlaySound("sound_thunder", 1f);
	}

	void EndLightning (params object[] args)
	{
		if (TimerManager.IsHaveTimer (timerName))
		{
			TimerManager.Destroy (timerName);
		}
		t.Kill();
		// sunLight is only found in StartLightning. Once set, defaultValue has been captured.
		if (sunLight != null)
			sunLight.intensity = defaultValue;
	}

	void SetLight ()
	{
		float startVal = startValue;
		// The tween drives a local copy, which OnUpdate pushes into the light each step.
		// SetLoops(2) plays the start-to-end run twice.
		t = DOTween.To (() => startVal, x => startVal = x, endValue, singletime).SetEase (Ease.InCubic).OnUpdate (() =>
		{
			sunLight.intensity = startVal;
		}).SetEase (curve).SetLoops (2).OnComplete (()=>{
			TimerManager.AddDelayTimer (timerName, Random.Range (2, 6), StartLightning);
			});
	}

	private void OnDisable ()
	{
		EndLightning ();
	}
}
