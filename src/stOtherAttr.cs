/// <summary>
/// Builds the display text of an extra attribute bonus, e.g. "name+5", which turns gray and shows
/// the open level when m_iOpenLvl is above 1.
/// </summary>
public class stOtherAttr
{
	public int m_iOpenLvl;

	public int m_iAttrId;

	public int m_iAttrNum;

	public string GetStrInfo()
	{
		string result = string.Empty;
		CIsObjectAttr cIsObjectAttr = CGameWorld.GetItemManager().FindObjectAttr(m_iAttrId);
		// An unknown attribute id yields an empty string.
		if (cIsObjectAttr == null)
		{
			return result;
		}
		// The all-fastness kind uses its own language key; every other kind is named from the
		// attribute's index.
		string text = (cIsObjectAttr.m_eAttrInfo == EAttrInfo.EAI_All_Fastness) ? Language.Get("ROLE_ALL_FASTNESS") : CRoleDefine.GetRoleAttrString((int)cIsObjectAttr.m_iIndex);
		if (m_iOpenLvl > 1)
		{
			// With level 3 and amount 5 this gives "name+5(...)" in gray, where the bracket holds
			// the StrengthOpenLvl format filled with 3.
			result = IcColorDB.GetColorFormatStr(IcColorDB.gray, string.Format("{0}+{1}({2})", text, m_iAttrNum, string.Format(Language.Get("StrengthOpenLvl"), m_iOpenLvl)));
		}
		else
		{
			result = string.Format("{0}+{1}", text, m_iAttrNum);
		}
		return result;
	}
}
