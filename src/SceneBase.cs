/// <summary>
/// A scene of the game, which LevelManager changes to and from. Each step is told whether the new
/// scene has the same name as the old one.
/// </summary>
public abstract class SceneBase
{
    public string name;

    protected SceneBase(string name)
    {
        this.name = name;
    }

    /// <summary>Before the scene it replaces is disposed.</summary>
    public virtual void BeforeInit(bool isSameScene)
    {
    }

    /// <summary>Once it is the current scene.</summary>
    public virtual void Init(bool isSameScene)
    {
    }

    /// <summary>Before the scene that replaces it is set up.</summary>
    public virtual void BeforeDispose(bool isSameScene)
    {
    }

    /// <summary>Once the scene that replaces it is set up.</summary>
    public virtual void Dispose(bool isSameScene)
    {
    }
}
