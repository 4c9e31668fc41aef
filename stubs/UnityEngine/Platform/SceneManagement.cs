// Stand-in for the Unity engine: the scene manager's namespace, which some scripts import; they call none of
// its members (they load scenes with Application.LoadLevel).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
