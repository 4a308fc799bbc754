/// <summary>
/// Event type keys for UEvent; readonly statics are read at run time, unlike const values.
/// </summary>
public class EventName
{
    public static readonly string SCENE_COMPLETE = "SCENE_COMPLETE";

    /// <summary>
    /// Dispatched by PopMaskMaskManager when the shared mask itself is clicked.
    /// </summary>
    public static readonly string PanelMask_CLICK = "PanelMask_CLICK";


    /// <summary>
    /// 游戏开始
    /// </summary>
    public static readonly string FIGHT_START = "FIGHT_START";

    /// <summary>
    /// 女孩停止
    /// </summary>
    public static readonly string FIGHT_GIRL_STOP = "FIGHT_GIRL_STOP";

    /// <summary>
    /// 连击失败
    /// </summary>
    public static readonly string FIGHT_MISS = "FIGHT_MISS";

    /// <summary>
    /// 出现perfec后 会执行I撞击
    /// </summary>
    public static readonly string FIGHT_PERFEC = "FIGHT_PERFEC";

    /// <summary>
    /// 触摸后 计算结果
    /// </summary>
    public static readonly string FIGHT_TOUCH_RESULT = "FIGHT_TOUCH_RESULT";

    /// <summary>
    /// 连击
    /// </summary>
    public static readonly string FIGHT_COMBO = "FIGHT_COMBO";

    /// <summary>
    /// 比分
    /// </summary>
    public static readonly string FIGHT_SCORE = "FIGHT_SCORE";

    /// <summary>
    /// miss变good或变 perfec 后 进度条增加
    /// </summary>
    public static readonly string FIGHT_ADD_ATTACK = "FIGHT_ADD_ATTACK";

    /// <summary>
    /// miss变perfec
    /// </summary>
    public static readonly string FIGHT_MISS_TO_PERFEC = "FIGHT_MISS_TO_PERFEC";

    /// <summary>
    /// great变perfec
    /// </summary>
    public static readonly string FIGHT_GREAT_TO_PERFEC = "FIGHT_GREAT_TO_PERFEC";

}
