/*
 * Base scene state whose hooks all do nothing; SceneController calls InitScene once on creation,
 * then EnterScene, UpdateScene, LaterUpdateScene and ExitScene.
 */
using UnityEngine;

public abstract class SceneCondition
{
    public virtual void InitScene()
    {
    }
    public virtual void EnterScene()
    {
    }
    public virtual void UpdateScene()
    {
    }
    public virtual void LaterUpdateScene()
    {
    }
    public virtual void ExitScene()
    {
     
    }
}
