// Stand-in for the engine's UI text: it keeps its string and draws nothing.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}
}
