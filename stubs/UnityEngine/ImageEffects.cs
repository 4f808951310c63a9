// Stand-in for the Unity engine: the Standard Assets image effects the camera carries (they draw nothing here).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour { }
    public class TiltShift : MonoBehaviour { }
    public class VignetteAndChromaticAberration : MonoBehaviour { }
}
