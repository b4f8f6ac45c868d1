using System;

/// <summary>
/// 场景类型与场景名称
/// </summary>
[Serializable]
public struct SceneItem
{
    public SceneType type;
    public string sceneName;
}
