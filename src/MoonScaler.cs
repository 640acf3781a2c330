/*
 * When the boss dies, OnBossDeath runs a coroutine that animates the moonlight's outer radius. The
 * radius grows from its current value to 30 with a quartic ease-in over about one second. It holds
 * for 0.25 s, then shrinks to 0 along the curve 1 − (1 − x)⁴ as x falls from 1 to 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class MoonScaler : MonoBehaviour
{
    public Light2D moonlight;

    public float additiveScale;

    public void OnBossDeath()
    {
        StartCoroutine(ScaleMoonOut());
    }

    IEnumerator ScaleMoonOut()
    {
        float inital = moonlight.pointLightOuterRadius;
        float currentDT = 0;
        float currentEaseValue = 0;
        while (currentEaseValue < 1f)
        {
            //radius to full
            currentDT += Time.deltaTime;
            // Elapsed seconds go straight into t⁴, clamped to 1; for example, at 0.5 s the ease is
            // 0.0625, so the radius has covered 6.25% of the way to 30.
            currentEaseValue = EaseInQuartic(currentDT);
            moonlight.pointLightOuterRadius = inital + (30 - inital) * currentEaseValue;
            yield return new WaitForEndOfFrame();
        }
        moonlight.pointLightOuterRadius = 30;
        yield return new WaitForSeconds(.25f);
        //radius to scale
        currentDT = 1;
        currentEaseValue = 1;
        while(currentEaseValue > 0)
        {
            currentDT -= Time.deltaTime;
            // With x counting down from 1, the radius at x = 0.5 is 30 × 0.9375, about 28.1; it
            // reaches 0 when x reaches 0.
            currentEaseValue = EaseOutQuartic(currentDT);
            moonlight.pointLightOuterRadius = 30 * currentEaseValue;
            yield return new WaitForEndOfFrame();
        }
        moonlight.pointLightOuterRadius = 0;


    }

    float EaseInQuartic(float value)
    {
        float x = value*value*value*value;
        if (x > 1f) return 1f;
        return x;

    }

    // 1-(1-x)^4
    float EaseOutQuartic(float x)
    {
        float y = 1f-(1f-x)*(1f-x)*(1f-x)*(1f-x);
        if (y <= 0) return 0f;
        return y;
    }
}
