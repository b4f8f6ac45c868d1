/*
 * Scene state for fighting whose enter, update, late-update and exit hooks only defer to
 * SceneCondition's empty defaults.
 */
using UnityEngine;

public class FightScene : SceneCondition
{
    public override void EnterScene()
    {
        base.EnterScene();
    }
    public override void UpdateScene()
    {
        base.UpdateScene();
    }
    public override void LaterUpdateScene()
    {
        base.LaterUpdateScene();
    }
    public override void ExitScene()
    {
        base.ExitScene();
    }
}
