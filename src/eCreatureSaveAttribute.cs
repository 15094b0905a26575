/// <summary>
/// The player's save attributes (IcPlayer.GetSaveAttr): eCSA_Number of them, indexed 0 to
/// eCSA_Number - 1, sent whole by r2c_update_attr eSA_SET_SAVEATTR and one at a time by r2c_even 88.
/// Indexes: 0 gold, 1 stamina (tili), 2 skill points, 3 reputation (shengwang), 4 exploit (zhanxun),
/// 5 map stars, 6 state bits (ESaveAttrStateType), 7 VIP level packs taken (bit n: VIP level n),
/// 8 level awards taken (bit n: level award row n), 9 month card days left, 10 activity state bits
/// (bit (int)EHuoDongStateType), 11 chapter boxes taken (bit (land - 1) * 3 + box, see
/// IcWorldMap.IsGetChapterBox), 12 hero encounter (qiyuan) tries, 14 best arena rank, 15 honour
/// (rongyu, also the arena points), 17 endurance (naili), 20 feng mo stones, 24 expedition elites beaten,
/// 26 guild contribution, 30 to 33 the levels of the rank (junxian) skills 0 to 3, 37 courage.
/// </summary>
public enum eCreatureSaveAttribute
{
    eCSA_Number = 38,
}
