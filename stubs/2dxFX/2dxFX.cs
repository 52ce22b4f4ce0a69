// Stand-in for the 2DxFX sprite shader effects: components that keep the settings the scripts give
// them (nothing is drawn).
using UnityEngine;

public class _2dxFX_GrayScale : MonoBehaviour
{
    public float _EffectAmount = 1f;
}

public class _2dxFX_Outline : MonoBehaviour { }

public class _2dxFX_Clipping : MonoBehaviour
{
    public float _ClipLeft;
}
