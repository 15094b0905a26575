/*
 * One row of a ranking list. The panel manager spawns rows from a template and calls one of three
 * fillers: UpdateInfo for board indexes 0–3 and 5, UpdateInfoKuaGuoFu for indexes 6 and 7, and
 * UpdateGuildInfo for guild rows. Each filler sets the shared rank badge, icon, level, name and
 * rank number. ShowType then activates only the m_oUIs group that matches the board, so only that
 * board's labels are visible.
 */
using UnityEngine;

public class IcRankItem : MonoBehaviour
{
	#region serializedfield

	[SerializeField]
	UISprite           m_rank_bg            = null;                    // 排名图片
	[SerializeField]
	UISprite           m_hero_bg            = null;                    // 头像图片
	[SerializeField]
	UILabel            m_txt_rank           = null;                    // 排名
	[SerializeField]
	UILabel            m_txt_lvl            = null;                    // 等级
	[SerializeField]
	UILabel            m_txt_name           = null;                    // 姓名
	[SerializeField]
	UILabel            m_txt_guild_name     = null;                    // 公会名
	[SerializeField]
	UIAtlas            m_servantAtlas       = null;                    //英雄
	[SerializeField]
	UIAtlas            m_guildAtlas         = null;                    //公会
    [SerializeField]
    UILabel            m_txt_exp            = null;                    // 经验
	[SerializeField]
	UILabel            m_txt_zhanli         = null;                    // 战力
	[SerializeField]
	UILabel            m_txt_zhanli_shilian = null;                    // 战力
	[SerializeField]
	UILabel            m_txt_ceng           = null;                    // 层数
    [SerializeField]
    UILabel            m_txt_win_num        = null;                    // 胜场
	[SerializeField]
	UILabel            m_guildLvl           = null;                    // 公会等级
	[SerializeField]
	UILabel            m_txt_shengDian_num  = null;                    // 声望数量
	[SerializeField]
	GameObject         m_ensign             = null;                    // 战旗
	[SerializeField]
	UISprite           m_ensignIcon         = null;                    // 战旗阵营

	[SerializeField]
	UILabel            m_txt_zhanli_Guo     = null;                    // 战力国家
	[SerializeField]
	UIButton           m_tiaozhanGuo        = null;                    // 挑战国家

	[SerializeField]
	UILabel            m_txt_zhanli_Fu      = null;                    // 战力跨服
	[SerializeField]
	UIButton           m_tiaozhanFu         = null;                    // 挑战跨服
	[SerializeField]
	GameObject[] m_oUIs = new GameObject[(int)IcRankingPanelManage.Button_Type.BT_Max];
	#endregion
	// 更新信息
	public void UpdateInfo(int iIndex, CRankData pItem, int iRank)
	{
		// The board index, row data and rank are all checked before any label is touched. Invalid
		// input leaves the row unchanged.
		if (iIndex < 0 || iIndex >= (int)IcRankingPanelManage.Button_Type.BT_Max)
		{
			return ;
		}
		if (pItem == null)
		{
			return ;
		}
		// iRank is the zero-based list position. Rows at LOOK_PAIHANG_MAX (10) or beyond are not
		// drawn.
		if (iRank < 0 || iRank >= IcRankingPanelManage.LOOK_PAIHANG_MAX)
		{
			return ;
        }
        // The top three get their own badge: iRank 0 gives "qizhi01" and iRank 2 gives "qizhi03".
        // Rank 3 and beyond share "qizhi04".
        if (iRank < 3)
        {
            m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);
        }
        else
        {
            m_rank_bg.spriteName = "qizhi04";
        }
		m_hero_bg.atlas = m_servantAtlas;
		// The icon sprite is looked up in the hero atlas by the type id, and the scale of 90 sets
		// its size.
		m_hero_bg.spriteName = pItem.m_iTypeId.ToString();
		m_hero_bg.cachedTransform.localScale = new Vector3(90f, 90f, 1f);
        m_txt_lvl.text = pItem.m_iLvl.ToString();
        m_txt_name.text = pItem.m_szName;
		m_txt_rank.text = (iRank + 1).ToString();
		// Without a guild name, a gray placeholder text is shown. Otherwise the guild name is
		// shown in yellow.
		if (string.IsNullOrEmpty(pItem.m_szGuildName))
		{
			m_txt_guild_name.text = IcColorDB.GetColorFormatStr(Color.gray, Language.Get("TextNoAddGuild"));
		}
		else
		{
			m_txt_guild_name.text = IcColorDB.GetColorFormatStr(Color.yellow, pItem.m_szGuildName);
		}
		// ShowType runs before the switch so the board-specific filler writes into the group that
		// is visible.
		ShowType(iIndex);
		// Index 4 has no case here, because guild rows come through UpdateGuildInfo.
		switch(iIndex)
		{
			case 0:
			{
				UpdateLvlInfo(pItem);
				m_oUIs[iIndex].SetActive(false);
				break;
			}
			case 1:
			{
                UpdateZhanLiInfo(pItem);
				break;
			}
			case 3:
			{
                UpdateShiLianInfo(pItem);
				break;
			}
		    case 2:
			{
                UpdatePvpInfo(pItem);
				break;
			}
			case 5:
			{
				UpdateShengDianInfo(pItem);
				break;
			}
		}
	}

	public void UpdateInfoKuaGuoFu(int iIndex, int type, stPkData pItem, int iRank)
	{
		if (iIndex < 0 || iIndex >= (int)IcRankingPanelManage.Button_Type.BT_Max)
		{
			return;
		}
		if (pItem == null)
		{
			return;
		}
		// Uses a hard limit of 10 rows, the same value as LOOK_PAIHANG_MAX.
		if (iRank < 0 || iRank >= 10)
		{
			return;
		}

		if (iRank < 3)
        {
            m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);
        }
        else
        {
            m_rank_bg.spriteName = "qizhi04";
        }

		m_hero_bg.atlas = m_servantAtlas;
		// The icon and level come from the first entry of m_iPkJiangInfo, so that list needs at
		// least one entry.
		m_hero_bg.spriteName = pItem.m_iPkJiangInfo[0].iTypeId.ToString();
		m_hero_bg.cachedTransform.localScale = new Vector3(90f, 90f, 1f);
		m_txt_lvl.text = pItem.m_iPkJiangInfo[0].iLvl.ToString();
        m_txt_name.text = pItem.m_iName;
		m_txt_rank.text = (iRank + 1).ToString();
		switch(iIndex)
		{
			case 6:
			{
				// Board 6 branches on type: -74 fills m_txt_zhanli_Guo, and -73 fills
				// m_txt_zhanli.
				if (type == -74)
				{
					UpdateKuaGuo(pItem);
				}
				else if (type == -73)
				{
					UpdateKuaGuoTop20(pItem);
				}
				break;
			}
			case 7:
			{
                UpdateKuaFu(pItem);
				break;
            }
		}
		// For type -73 the layout of board 1 is shown instead of board 6, which is where
		// UpdateKuaGuoTop20 writes its value. Here ShowType runs after the fillers, unlike in
		// UpdateInfo.
		if (type == -73)
		{
			iIndex = 1;
		}
		ShowType(iIndex);

	}
	#region UpdateGuildInfo
	public void UpdateGuildInfo(stGuildData pData, int iRank, int iMyIndex)
	{
		// Guild rows always use the group at index 4 and the guild atlas. The level and guild-name
		// labels are blanked.
		ShowType(4);
		if (iRank < 3)
		{
			m_rank_bg.spriteName = string.Format("qizhi0{0}", iRank + 1);
		}
		else
		{
			m_rank_bg.spriteName = "qizhi04";
		}
		
		m_hero_bg.atlas = m_guildAtlas;
		m_hero_bg.spriteName = GetGuildFlag(pData.m_iFlag);
		m_hero_bg.cachedTransform.localScale = new Vector3(90f, 90f, 1f);
		m_txt_lvl.text = string.Empty;
		m_txt_name.text = pData.m_iStrName;
		m_txt_rank.text = (iRank + 1).ToString();
		m_txt_guild_name.text = string.Empty;
		UpdateGuildInfo(pData);
	}
	#endregion

	#region get guild flag
	/// <summary>
	/// Maps a flag to a sprite name in the guild atlas: 0 gives "5", 1 gives "4", 2 gives "3", and
	/// 3 or any other value gives "2".
	/// </summary>
	private string GetGuildFlag(int flag)
	{
		string filename = string.Empty;
		switch (flag)
		{
			case 0:
			{
				filename = "5";
				break;
			}
			case 1:
			{
				filename = "4";
				break;
			}
			case 2:
			{
				filename = "3";
				break;
			}
			case 3:
			{
				filename = "2";
				break;
			}
			default:
			{
				filename = "2";
				break;
			}
		}
		return filename;
	}
	#endregion
	// 显示当前类型下的信息
	private void ShowType(int iIndex)
	{
		// The loop runs to BT_Max but is guarded by the array length, so indexes missing from a
		// shorter array are skipped. An iIndex outside the array switches every group off.
		for (int i = 0; i < (int)IcRankingPanelManage.Button_Type.BT_Max; ++i)
		{
			if (i < m_oUIs.Length)
			{
				if (iIndex == i)
				{
					m_oUIs[i].SetActive(true);
				}
				else
				{
					m_oUIs[i].SetActive(false);
				}
			}
		}
	}
	#region UpdateLvlInfo
	private void UpdateLvlInfo(CRankData pItem)
	{
        // Shows the current exp over the exp needed at that level, taken from the role manager,
        // for example "1200/5000".
        int iDenominator = CGameWorld.GetRoleManager().GetLevelExe(pItem.m_iLvl);
		m_txt_exp.text = string.Format("{0}/{1}", pItem.m_iExp, iDenominator);
    }
    #endregion
    #region UpdateZhanLiInfo
    private void UpdateZhanLiInfo(CRankData pItem)
    {
		m_txt_zhanli.text = pItem.m_iZhanLi.ToString();
    }
	#endregion
	#region UpdateShiLianInfo
	private void UpdateShiLianInfo(CRankData pItem)
    {
		m_txt_zhanli_shilian.text = pItem.m_iZhanLi.ToString();
		m_txt_ceng.text = string.Format(Language.Get("FormatCeng"), pItem.m_iShiLian);
	}
	#endregion
	#region UpdatePvpInfo
	private void UpdatePvpInfo(CRankData pItem)
    {
		m_txt_win_num.text = string.Format(Language.Get("TextShengchang"), pItem.m_iPvPWinNum);
	}
	#endregion
	/// <summary>
	/// A write-only property that does nothing when no label is assigned.
	/// </summary>
	private string GuildLvl
	{
		set
		{
			if (m_guildLvl != null)
			{
				m_guildLvl.text = value;
			}
		}
	}
	#region UpdateGuildInfo
	private void UpdateGuildInfo(stGuildData pItem)
	{
		GuildLvl = pItem.m_iLvl.ToString();
	}
    #endregion 
    #region UpdateShengDianInfo
    private void UpdateShengDianInfo(CRankData pItem)
	{
		m_txt_shengDian_num.text = string.Format(Language.Get("TextShengdian"), pItem.m_iShengDian);
	}
    #endregion

    private void UpdateKuaGuo(stPkData pItem)
	{
		// Cross boards hide the guild-name label and show the ensign in its place.
		NGUITools.SetActive(m_txt_guild_name.gameObject, false);
		NGUITools.SetActive(m_ensign, true);
		m_txt_zhanli_Guo.text = pItem.m_iZhanLi.ToString();
	}

	private void UpdateKuaGuoTop20(stPkData pItem)
	{
		NGUITools.SetActive(m_txt_guild_name.gameObject, false);
        NGUITools.SetActive(m_ensign, true);
		m_txt_zhanli.text = pItem.m_iZhanLi.ToString();
    }

	private void UpdateKuaFu(stPkData pItem)
	{
		
    }


	private void TiaoZhan()
	{
		IcCommonUIManager.Instance.DeleteWindow("rankingpanel");
		IcCommonUIManager.Instance.ShowWindow("kuafupanel", EWindowOpenType.EWT_None, false);
	}

}
