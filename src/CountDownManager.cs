/*
 * Runs frame-based timers. AddCountEvent takes a pooled CountDown and returns its id. Update
 * advances every timer by Time.deltaTime unless the game is paused, reports progress and, once a
 * timer reaches its length, ends it through TimeEnd. TimeEnd runs the completion callback if
 * asked, drops the timer, recycles its id and hands the object back to ClassManager.
 * StopCountEvent and AllCountEndClear end timers early through the same path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CountDownManager : MonoSingleton<CountDownManager>
{
    private int countId = 0;

    List<CountDown> coutDownList = new List<CountDown>();
    List<int> recycleIds = new List<int>();

    MonoBehaviour mono;
    int maxCountId = 0;
    public int AddCountEvent(float timer, OnTimeUsing timerProccess, OnTimerUseDown timerUseDown, object param1 = null, object param2 = null, object param3 = null)
    {
        CountDown down = Singleton<ClassManager>.Instance.CreateScript<CountDown>();
        down.timer = timer;
        down.timerEvent = timerUseDown;
        down.currentTimer = 0;
        down.timerProccess = timerProccess;
        // Ids are issued one call ahead: countId already holds the id for this timer, and the next
        // one is picked below. Example: a fresh manager returns 0, then 1; if timer 0 ends, the
        // third call still returns 2, and only the fourth returns the recycled 0.
        down.countId = countId;
        down.param1 = param1;
        down.param2 = param2;
        down.param3 = param3;
        coutDownList.Add(down);
        if (recycleIds.Count <= 0)
        {
            maxCountId++;
            countId = maxCountId;
        }
        else
        {
            countId = recycleIds[0];
            recycleIds.RemoveAt(0);
        }
       
        return down.countId;
    }
    public void Update()
    {
        if (MonoSingleton<GameStart>.Instance.isGamePaulse)
        {
            return;
        }
        // Walks backwards because TimeEnd removes the finished timer from coutDownList inside the
        // loop.
        for (int i = coutDownList.Count - 1; i >= 0; i--)
        {
            CountDown down = coutDownList[i];
            if (down.currentTimer < down.timer)
            {
                down.currentTimer += Time.deltaTime;
                if (down.timerProccess != null)
                {
                    down.timerProccess(down.countId, down.timer, down.currentTimer);
                }
                // On the last frame the progress callback can see currentTimer slightly above
                // timer, since the whole deltaTime is added first.
                if (down.currentTimer >= down.timer)
                {
                    TimeEnd(down,true);
                }
            }
        }
    }
    public void TimeEnd(CountDown down,bool isExectDownFunction)
    {
        if (isExectDownFunction && down.timerEvent != null)
        {
            down.timerEvent(down.countId, down.param1, down.param2, down.param3);
        }
        coutDownList.Remove(down);
        recycleIds.Add(down.countId);
        Singleton<ClassManager>.Instance.ReleaseScript(down);
        down = null;
    }

    public void StopCountEvent(int id,bool isExectDownFunction = false)
    {
        CountDown down = FindCountId(id);
        Debug.Log(coutDownList.Count.ToString() + "计时数量");
        if (down == null)
        {
            Debug.LogError("id " + id.ToString() + "计时不存在");
            return;
        }
        TimeEnd(down, isExectDownFunction);
    }

    /// <summary>
    /// 结束所有计时，不执行完成回调
    /// </summary>
    public void AllCountEndClear()
    {
        for (int i = coutDownList.Count - 1; i >= 0; i--)
        {
            TimeEnd(coutDownList[i], false);
        }
    }

    public CountDown FindCountId(int id)
    {
        for (int i = coutDownList.Count - 1; i >= 0; i--)
        {
            if(coutDownList[i].countId == id)
            {
                return coutDownList[i];
            }
        }
        return null;
    }
}
