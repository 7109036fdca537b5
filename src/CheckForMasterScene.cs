using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckForMasterScene : MonoBehaviour
{	
	// Use this for initialization
	void Start ()
	{
        // Scenes that need the shared Master scene add it on top of themselves only if it is not
        // already loaded, so it never loads twice.
        if (!SceneManager.GetSceneByName("Master").isLoaded)
        {
            SceneManager.LoadScene("Master", LoadSceneMode.Additive);
        }
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
