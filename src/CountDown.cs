/*
 * Pooled record of one running timer, filled in by CountDownManager; Release clears every field,
 * callbacks and the three parameters included, so a reused instance keeps nothing from its
 * previous timer.
 */
using UnityEngine;

public class CountDown : BaseClass
{
    public int countId;//唯一标识
    public float timer;//计时器的总时间
    public float currentTimer;//计时器当前时间
    public OnTimeUsing timerProccess;//计时过程回调
    public OnTimerUseDown timerEvent;//计时完成回调
    public object param1, param2, param3;//可传递的三个参数
    public override void Release()
    {
        base.Release();
        countId = 0;
        timer = 0;
        currentTimer = 0;
        timerProccess = null;
        timerEvent = null;
        param1 = null;param2 = null;param3 = null;
    }
}
