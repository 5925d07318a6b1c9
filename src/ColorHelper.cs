using UnityEngine;

/// <summary>
/// Colours the race scene: LoadEnvironment(sceneColor) takes that entry of the palettes for the sky
/// (the race camera's background) and the road.
/// </summary>
public class ColorHelper : MonoBehaviour
{
    public Camera cam;
    public Material roadMaterial;
    public Color[] skyColors;
    public Color[] roadColors;

    public void LoadEnvironment(int sceneColor)
    {
        cam.backgroundColor = skyColors[sceneColor % skyColors.Length];
        roadMaterial.color = roadColors[sceneColor % roadColors.Length];
        // The day colour the night weather fades back to.
        EndLessMapCreater.Instance.carChallenge.UpdateCamColor();
    }
}
