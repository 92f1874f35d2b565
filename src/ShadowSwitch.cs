/*
 * Turns shadows on the attached Light on or off from Static.s_isShadow. When on, it restores the
 * light's own shadow type, or shadowType's default if the light started with none; OnSwitch
 * reapplies the current flag.
 */
using UnityEngine;
using DG.Tweening;

public class ShadowSwitch : MonoBehaviour
{
    private Light light;
    public LightShadows shadowType = LightShadows.Hard;

    void Start()
    {
        light = GetComponent<Light>();
        if (light != null && light.shadows != LightShadows.None)
        {
            shadowType = light.shadows;
        }

        Switch(Static.s_isShadow);
    }

    public void Switch(bool isOn)
    {
        if (light != null)
        {
            if (isOn)
                light.shadows = shadowType;
            else
                light.shadows = LightShadows.None;
        }
    }

    public void OnSwitch()
    {
        Switch(Static.s_isShadow);
    }
}
