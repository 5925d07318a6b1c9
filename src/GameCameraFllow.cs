/*
 * Keeps the camera at a fixed offset and angle from the followed target, then at race end sweeps
 * it to a closing view and triggers the result. LateUpdate tracks the target until FinishCamAnim
 * sets the finished flag, and Init clears that flag and snaps the camera back. After the
 * 1.5-second sweep, the celebration effect plays for 4.5 seconds while the success handling for
 * the current game mode runs 2 seconds in.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCameraFllow : MonoBehaviour
{

    Vector3 offset = new Vector3(-11f, 20f, 15f);
    Vector3 eulerAngles = new Vector3(44.789f, 144.593f, -8.795f);
    public Vector3 followOffset;
    public Transform followTarget;
    public GameObject congratulationPs;

    private bool isFinish;
    private CarController car;
    // Start is called before the first frame update
    void Start()
    {
        car = followTarget.GetComponent<CarController>();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (!isFinish)
        {
            // Runs in LateUpdate so the target has already moved this frame, and it sets position
            // only, so rotation stays as Init set it.
            transform.position = followTarget.position + offset;
        }

    }

    public void Init()
    {
        isFinish = false;
        transform.position = followTarget.position + offset;
        transform.eulerAngles = eulerAngles;
    }

    public void FinishCamAnim(Vector3 endPos)
    {
        isFinish = true;
        transform.DOMove(endPos + new Vector3(-9, 3, 0), 1.5f);
        transform.DORotate(new Vector3(10f, 90, 0), 1.5f).OnComplete(() =>
        {
            StartCoroutine(GameSuccess());
            StartCoroutine(CongratulationPs());
        });
    }

    IEnumerator GameSuccess()
    { 
        yield return new WaitForSeconds(2f);
        switch (CarGameController.Instance.gameModel)
        {
			case GameModel.normal:
				CarGameController.Instance.GameSuccess();
                if(TJApp.channel!="haoyou")
                   TJADHelp.ShowUpBanner();
				break;
			case GameModel.Multiplayer:
				CarGameController.Instance.MultiplayerSuccess(2);
				break;
        }

    }

    IEnumerator CongratulationPs()
    {
        SoundControl.Instance.PlaySound("Victory01", 1);
        congratulationPs.SetActive(true);
        yield return new WaitForSeconds(4.5f);
        congratulationPs.SetActive(false);
    }
}
