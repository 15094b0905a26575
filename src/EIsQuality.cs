/// <summary>
/// 物品品质, held as a number by the item table: white 0, green 1, blue 2, purple 3, orange 4,
/// widh 5. Code compares qualities by order and scales values by the number.
/// </summary>
public enum EIsQuality
{
    EIS_White = 0,
    EIS_Green = 1,
    EIS_Blue = 2,
    EIS_Purple = 3,
    EIS_Orange = 4,
    EIS_Widh = 5,
    EIS_QLvlMax = 6,
}
