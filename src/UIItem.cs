using System;

/// <summary>
/// 窗口类型与其预制体名称（UI/下）
/// </summary>
[Serializable]
public struct UIItem
{
    public UIType type;
    public string uiName;
}
