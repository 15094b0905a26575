/// <summary>
/// Where an item can be got: the numbers 0 to 13 that an item's sources text (CIsItem.ChuChuDescribe,
/// entries split by ';') holds, the same codes IcItemChuChuInfoUI switches on; any other number in
/// that text is a map id.
/// </summary>
public enum EShowType
{
    EST_FengmoDuiHuan = 0,
    EST_CourageDuiHuan = 1,
    EST_DuoBaoChallenge = 2,
    EST_TieXueTaLu = 3,
    EST_SevendaySign = 4,
    EST_CountryBattle = 5,
    EST_Mall = 6,
    EST_CourageSea = 7,
    EST_YongChuangLianYu = 8,
    EST_HonorDuihuan = 9,
    EST_GongxianDuihuan = 10,
    EST_DigMiJing = 11,
    EST_FuMoTower = 12,
    EST_DevilMineral = 13,
}
