/// <summary>
/// Keeps the name of the loading scene.
/// </summary>
public class GameSceneManager
{
	private string loadingScene;

	public GameSceneManager (string loadingScene)
	{
		this.loadingScene = loadingScene;
	}
}
