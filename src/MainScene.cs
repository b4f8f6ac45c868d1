/*
 * On entering, after the base hook, sets ProduceController to the main type and then calls
 * CreatePaint; exit only calls the base.
 */
using UnityEngine;
using UnityEngine.UI;


public class MainScene : SceneCondition
{
    public override void EnterScene()
    {
        base.EnterScene();
        MonoSingleton<ProduceController>.Instance.SetProduce(ProduceType.main);
        MonoSingleton<PaintController>.Instance.CreatePaint();
    }
    public override void ExitScene()
    {
        base.ExitScene();
    }
}
