/// <summary>
/// 可点击判断: InteractiveGo clicks only when every one on the object agrees; Reset restores the
/// normal look.
/// </summary>
public interface ClickAbleInterface
{
    bool IsClickAble { get; }
    void Reset();
}

/// <summary>
/// 改变显示层级: Change draws the object in front, Reset puts it back.
/// </summary>
public interface ChangeOrderInterface
{
    void Change();
    void Reset();
}

/// <summary>
/// 进度显示, value 0..1
/// </summary>
public interface ProgressAbleInterface
{
    void SetProgress(float value);
}
