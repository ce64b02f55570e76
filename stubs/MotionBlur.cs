// Stand-in for Unity Standard Assets' MotionBlur image effect: a component to enable, renders nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : UnityEngine.MonoBehaviour { }
}
