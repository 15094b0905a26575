/// <summary>
/// One treasure box of a world map chapter: the money, premium money (vip money) and items it
/// holds; m_pItems has EPresetConstant.EPC_ChapterBox places, an unused place item id 0.
/// </summary>
public class stChapterAward
{
    public int m_iMoney;
    public int m_vipMoney;
    public stItemInfo[] m_pItems = new stItemInfo[(int)EPresetConstant.EPC_ChapterBox];

    public stChapterAward()
    {
        for (int i = 0; i < m_pItems.Length; ++i)
        {
            m_pItems[i] = new stItemInfo();
        }
    }
}
