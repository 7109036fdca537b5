// Stand-in for the vortex image effect: it keeps its angle and draws nothing.
namespace UnityStandardAssets.ImageEffects
{
	public class Vortex : UnityEngine.MonoBehaviour
	{
		public float angle;
	}
}
