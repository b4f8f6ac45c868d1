/// <summary>
/// 加载类，回收类
/// </summary>
public abstract class BaseClass
{
    public bool isWorking = false;
    public bool isAwake = false;

    /// <summary>
    /// Release never clears isAwake, so ClassPool calls Awake only on an object's first spawn.
    /// </summary>
    public virtual void Awake(params object[] item)
    {
        isAwake = true;
    }
    public virtual void Start()
    {
        isWorking = true;
    }
    public virtual void Release()
    {
        isWorking = false;
    }
}
