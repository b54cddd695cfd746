/*
 * Blends fog colour, camera background, directional light and ambient intensity between day and
 * night values. The blend factor ping-pongs from 0 (day) to 1 (night) over 20 seconds each way,
 * and a celestial object kept at the camera turns with it. The blend pauses whenever its direction
 * changes: for 120 seconds once it starts toward night, and for 30 seconds once it starts back
 * toward day. OnStart applies the day values beforehand.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DayNightCycle : MonoBehaviour
{
    private Color dayColor = new Color(0.51171875f, 0.765625f, 0.921875f, 1);
    private Color nightColor = new Color(0f, 0f, 0f, 1);

    private float dayAmbientIntenstiy = 0.85f;
    private float nightAmbientIntensity = 0.35f;

    private float dayDirectionalIntensity = 1.25f;
    private float nightDirectionalIntensity = 0.35f;

    private float time;
    private float dayTransitionTime = 20f;
    private int dayLength = 2 * 60;
    private int nightLength = 30;

    [SerializeField]
    private Camera mainCam;
    [SerializeField]
    private Light directionalLight;
    [SerializeField]
    private GameObject celestialBody;

    private bool dayDelay;
    private bool nightDelay;
    private float prevLerp;

    private float delayLength;
    private float delayCount;

    public void OnStart()
    {
        mainCam.backgroundColor = dayColor;
        directionalLight.intensity = dayDirectionalIntensity;
        RenderSettings.fogColor = dayColor;
        RenderSettings.ambientIntensity = dayAmbientIntenstiy;
    }

    public void OnUpdate(float deltaTime)
    {
        // Both delay fields start at 0, so the first update runs, and its rising factor starts the
        // 120-second day hold straight away.
        if (delayCount >= delayLength)
        {
            time += deltaTime;
            var lerp = Mathf.PingPong(time, dayTransitionTime) / dayTransitionTime;

            // The dayDelay and nightDelay flags make each hold start once per change of direction,
            // not on every frame the factor keeps moving the same way.
            if (lerp > prevLerp)
            {                                               
                if (!dayDelay)
                {
                    dayDelay = true;
                    nightDelay = false;
                    delayCount = 0;
                    delayLength = dayLength;
                }
            }
            else if (lerp < prevLerp)
            {
                if (!nightDelay)
                {
                    nightDelay = true;
                    dayDelay = false;
                    delayCount = 0;
                    delayLength = nightLength;
                }
            }
            prevLerp = lerp;

            RenderSettings.fogColor = Color.Lerp(dayColor, nightColor, lerp);
            mainCam.backgroundColor = RenderSettings.fogColor;
            directionalLight.intensity = Mathf.Lerp(dayDirectionalIntensity, nightDirectionalIntensity, lerp);
            RenderSettings.ambientIntensity = Mathf.Lerp(dayAmbientIntenstiy, nightAmbientIntensity, lerp);
            celestialBody.transform.position = mainCam.transform.position;
            // 180 / 20 = 9 degrees per second, so each 20-second transition turns the object half
            // a circle.
            celestialBody.transform.Rotate(Vector3.left, (180 / dayTransitionTime) * deltaTime);
        }
        else
        {
            delayCount += deltaTime;
        }
    }
}
