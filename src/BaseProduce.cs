/*
 * Base for one stage of play, with empty virtual hooks: the controller calls Enter on switching
 * in, Update and LaterUpdate each frame, coded SendMessage requests, then Exit.
 */
using UnityEngine;
using System;

public class BaseProduce
{
    public ProduceType type;

    public BaseProduce(ProduceType type)
    {
        this.type = type;
    }

    public virtual void Enter(params object[] items)
    {
    }

    public virtual void Update()
    {
    }

    public virtual void LaterUpdate()
    {
    }

    public virtual void SendMessage(int code, Action action, params object[] items)
    {
    }

    public virtual void Exit()
    {
    }
}
