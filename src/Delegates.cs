/*
 * Declares callback signatures shared by the program; most end in a params object array, so extra
 * values travel untyped and receivers must cast them back.
 */
using UnityEngine;

public delegate void SendUIMessageCallBack(bool state, params object[] items);

public delegate void EventCallBack(params object[] items);

public delegate void OnAsyncObjFinish(string path, Object obj, params object[] items);

public delegate void OnAsyncGameObjectFinish(string path, GameObject obj, params object[] items);

public delegate void ThreadFunction(ThreadType type, params object[] items);

public delegate void ThreadEndFunction(ThreadType type);

public delegate void OnTimeUsing(int countId, float maxTimer, float currentTimer);

public delegate void OnTimerUseDown(int countId, object param1, object param2, object param3);
