// Stand-in for NGUI's NGUIMath (UI library not rebuilt): the spring easing the game uses.
using System;

public static class NGUIMath
{
    // Moves from toward to as a spring of the given strength would over deltaTime seconds: the
    // remaining distance shrinks by e^(-strength * deltaTime).
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        if (deltaTime <= 0f)
        {
            return from;
        }
        float keep = (float)Math.Exp(-strength * deltaTime);
        return to + (from - to) * keep;
    }
}
