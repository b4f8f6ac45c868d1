/// <summary>
/// Declares the enumerations the program shares: UI panels, produce stages, camera tags and kinds,
/// load priorities, washing steps, shoe parts and operations, chat sides and message ids, several
/// of them with explicit values.
/// </summary>
public enum UIType
{
    start,
    main,
    top,
    set,
    loading,
    phone,
    chat,
    buyShoes,
    colorShoes,
    washShoes,
    result
}

public enum ProduceType
{
    main,
    chat,
    buy,
    wash
}

public enum CommandType
{
    none
}

public enum CameraTag
{
    personal,
    dollyShoes
}

public enum CameraType
{
    follow,
    dolly
}

/// <summary>
/// 异步加载的优先级，值即队列下标
/// </summary>
public enum LoadResPriority
{
    first,
    second,
    /// <summary>
    /// end is 2, one past the last queue index; RES_HIGHT and RES_SLOW are other names for first
    /// and second.
    /// </summary>
    end,
    RES_HIGHT = first,
    RES_SLOW = second
}

public enum ThreadType
{
    none
}

public enum LockType
{
    end
}

public enum WashType
{
    startShow,
    useWater,
    washWater,
    buSe,
    show
}

/// <summary>
/// 鞋子部位，从1开始计数
/// </summary>
public enum ShoesPart
{
    shoesHead = 1,
    shoesBoard = 2,
    shoesWei = 3
}

public enum ShoesOperationType
{
    none,
    Color,
    Laser
}

public enum TalkType
{
    me,
    he
}

public enum LoadEvent
{
    loading = 1
}

public enum StartProduceMessage
{
    refresh = 1,
    finishLoad = 2
}

public enum ChatProduceMessage
{
    sendClickMessage = 1
}

public enum PlayProduceMessage
{
    gameOver = 10
}
