using UnityEngine.SceneManagement;

/// <summary>
/// Changes the game's scenes, and loads the engine's start scene again when the game restarts.
/// </summary>
public class LevelManager
{
    public static readonly LevelManager instance = new LevelManager();
    /// <summary>The engine scene the game starts in.</summary>
    public const string LOGIN_SCENE = "GameStart";
    private SceneBase _curScene;

    /// <summary>Starts with no scene.</summary>
    public void Init()
    {
        _curScene = null;
    }

    /// <summary>
    /// Makes scene the current one: the old scene's BeforeDispose, the new one's BeforeInit, the
    /// old one's Dispose, the new one's Init.
    /// </summary>
    public void ChangeScene(SceneBase scene)
    {
        SceneBase lastScene = _curScene;
        bool isSameScene = lastScene != null && lastScene.name == scene.name;
        if (lastScene != null)
        {
            lastScene.BeforeDispose(isSameScene);
        }
        scene.BeforeInit(isSameScene);
        if (lastScene != null)
        {
            lastScene.Dispose(isSameScene);
        }
        _curScene = scene;
        scene.Init(isSameScene);
    }

    /// <summary>Disposes the current scene, leaving none.</summary>
    public void Destroy()
    {
        if (_curScene != null)
        {
            SceneBase lastScene = _curScene;
            _curScene = null;
            lastScene.BeforeDispose(false);
            lastScene.Dispose(false);
        }
    }

    /// <summary>Loads the start scene again, once the frame is over.</summary>
    public void ResetLoginScene()
    {
        SceneManager.LoadScene(LOGIN_SCENE);
    }
}
