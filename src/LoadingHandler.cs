using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script of the loading scene: opens the scene that NavigationHandler put in SceneToLoadAsync.
/// </summary>
public class LoadingHandler : MonoBehaviour
{

	void Start ()
	{
		SceneManager.LoadSceneAsync(NavigationHandler.SceneToLoadAsync);
	}
}
