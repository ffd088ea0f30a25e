/// <summary>
/// 赛道ID,乘以0.8就是赛道的x坐标
/// </summary>
public enum TraceId
{
    Left = -1,
    Center = 0,
    Right = 1
}
