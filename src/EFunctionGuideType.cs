/// <summary>
/// The function guide that is running (LorviVanDataManager.FunctionGuideType, IcFunctionGuideUI);
/// 0, the default, is none. EFT_MaoXian leads to the adventure (world map), EFT_JinJie to a hero's
/// advance, EFT_XiLianCaiLiao to the polishing material.
/// </summary>
public enum EFunctionGuideType
{
    EFT_MaoXian = 1,
    EFT_JinJie = 2,
    EFT_XiLianCaiLiao = 3,
}
