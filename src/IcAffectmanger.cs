/*
 * Loads three CSV tables from the game's resources into fixed-size arrays and answers lookups from
 * them. Load runs the favor, zhuhun and zhuhun_up loaders in that order and stops at the first one
 * that fails. Each loader skips to the keyword "yinku", reads a row count that must reach the
 * array size, then reads every row word by word, rejecting the whole table on any bad value. The
 * getters turn a 1-based metier (1 to 3) into row metier-1 and return null or 0 when an index is
 * out of range.
 */
using UnityEngine;
/// <summary>
/// Holds four stat bonuses for one metier at one level; being a class, a getter hands back the
/// stored instance, so changing its fields changes the table itself.
/// </summary>
public class stAffect
{
    public int iHpAugm;
    public int iDefAugm;
    public int iAttackAugm;
    public int iMagicDefen;
} 
   

public class IcAffectManger
{
    /// <summary>
    /// Indexed [metier-1, level]: 3 metiers by levels 0 to 75; cells stay null until
    /// LoadFavorAffect fills them.
    /// </summary>
    private readonly stAffect[,] m_favorAffect = new stAffect[3, 76];
    /// <summary>
    /// Indexed [metier-1, level]: 3 metiers by levels 0 to 150.
    /// </summary>
    private readonly stAffect[,] m_zhuHunAffect = new stAffect[3, 151];
    /// <summary>
    /// Book count needed at each level 0 to 150, filled by InitZhuHunUp together with the money
    /// array below.
    /// </summary>
    public int[] m_iZhuHunNeedCount = new int[151];
    public int[] m_iZhuHunNeedMoney = new int[151];

    public IcAffectManger() { }

    /// <summary>
    /// A failure leaves the tables loaded before it filled and the later ones empty, so their
    /// getters return null or 0.
    /// </summary>
    public bool Load()
    {
        // 加载Excel表格
        if (!LoadFavorAffect())
            return false;
        if (!LoadZhuHunAffect())
            return false;
        if (!this.InitZhuHunUp())
        {
            return false;
        }
        return true;

    }

    public bool LoadFavorAffect()
    {
        
        string szExeclFileName = "otherdata/attrres/favor";

        IcCSVFile p = CGameWorld.GetResources().GetCSVFile(szExeclFileName);
        if (p == null) return false;

        // 查找数据的数量
        if (!p.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!p.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        // The count only has to be at least 76; the loop reads exactly 76 rows, so any further
        // rows are ignored.
        if (iCount < 76)
        {
            IcLog.LogError(string.Format("favor level data count less than {0}", 76));
            return false;
        }

        // 加载数据
        int iLevel = 0;
        // Row i is level i and holds three groups of five ints: the metier number and then hp,
        // attack, defence and magic defence; row 10 fills [0,10], [1,10] and [2,10].
        for (int i = 0; i < 76; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                // The metier numbers in a row must read 1, 2, 3 in that order, or the table is
                // rejected.
                if (iLevel != j + 1)
                {
                    return false;
                }

                
                // 以下几项不会小于0
                int iHpAugm = 0;
                // A negative bonus in any cell fails the whole load rather than being clamped.
                if (!p.TextGetInt(out iHpAugm, IcCSVFile.NEXTWORD) || iHpAugm < 0)
                {
                    return false;
                }

                int iAttackAugm = 0;
                if (!p.TextGetInt(out iAttackAugm, IcCSVFile.NEXTWORD) || iAttackAugm < 0)
                {
                    return false;
                }

                int iDefAugm = 0;
                if (!p.TextGetInt(out iDefAugm, IcCSVFile.NEXTWORD) || iDefAugm < 0)
                {
                    return false;
                }

                int iMagicDefen = 0;
                if (!p.TextGetInt(out iMagicDefen, IcCSVFile.NEXTWORD) || iMagicDefen < 0)
                {
                    return false;
                }

                // The file's column order is hp, attack, defence, magic defence, which differs
                // from the field order in stAffect.
                stAffect tmp = new stAffect();
                tmp.iHpAugm = iHpAugm;
                tmp.iAttackAugm  = iAttackAugm;
                tmp.iDefAugm = iDefAugm;
                tmp.iMagicDefen = iMagicDefen;

                m_favorAffect[j, i] = tmp;
            }
            
            // check next line
            p.NextLine();
        }// end for number

        return true;
    }

    /// <summary>
    /// Accepts metier 1 to 3 and level 0 to 75; GetFavorAffect(2, 5) returns m_favorAffect[1, 5].
    /// </summary>
    public stAffect GetFavorAffect(int metier,   int level)
    {
        if (metier <=0 || metier >= 4)
            return null;


        if (level < 0 || level >= 76)
            return null;

        return m_favorAffect[metier-1, level];
    }


    /// <summary>
    /// Each row holds a level, a book count and a money amount; the level column must equal the row
    /// index, so the table must run 0, 1, 2 … 150 without gaps.
    /// </summary>
    public bool InitZhuHunUp()
    {
        string szExeclFileName = "otherdata/attrres/zhuhun_up";

        IcCSVFile p = CGameWorld.GetResources().GetCSVFile(szExeclFileName);
        if (p == null) return false;

        // 查找数据的数量
        if (!p.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!p.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        if (iCount < 151)
        {
            IcLog.LogError(string.Format("zhuhun_up data count less than {0}", 151));
            return false;
        }

        // 加载数据
        int iTableLevel = 0;
        //加载书的数量
        int iBookCount = 0;
        //加载书的需要的银钱
        int iMoneyCount = 0;
        for (int i = 0; i < 151; ++i)
        {
            if (!p.TextGetInt(out iTableLevel, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (iTableLevel != i)
            {
                return false;
            }

            // Both the book count and the money must be at least 1, so a valid loaded level never
            // returns 0 from the getters below.
            if (!p.TextGetInt(out iBookCount, IcCSVFile.NEXTWORD) || iBookCount < 1)
            {
                return false;
            }

            m_iZhuHunNeedCount[iTableLevel] = iBookCount;

            if (!p.TextGetInt(out iMoneyCount, IcCSVFile.NEXTWORD) || iMoneyCount < 1)
            {
                return false;
            }

            m_iZhuHunNeedMoney[iTableLevel] = iMoneyCount;
            // check next line
            p.NextLine();
        }// end for number
        return true;
    }


    /// <summary>
    /// Same row layout and checks as LoadFavorAffect, but with 151 levels, 0 to 150.
    /// </summary>
    public bool LoadZhuHunAffect()
    {
        string szExeclFileName = "otherdata/attrres/zhuhun";

        IcCSVFile p = CGameWorld.GetResources().GetCSVFile(szExeclFileName);
        if (p == null) return false;

        // 查找数据的数量
        if (!p.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!p.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        if (iCount < 151)
        {
            IcLog.LogError(string.Format("zhuhun level data count less than {0}", 151));
            return false;
        }

        // 加载数据
        int iLevel = 0;
        for (int i = 0; i < 151; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                if (!p.TextGetInt(out iLevel, IcCSVFile.NEXTWORD))
                {
                    return false;
                }
                if (iLevel != j + 1)
                {
                    return false;
                }


                // 以下几项不会小于0
                int iHpAugm = 0;
                if (!p.TextGetInt(out iHpAugm, IcCSVFile.NEXTWORD) || iHpAugm < 0)
                {
                    return false;
                }

                int iAttackAugm = 0;
                if (!p.TextGetInt(out iAttackAugm, IcCSVFile.NEXTWORD) || iAttackAugm < 0)
                {
                    return false;
                }

                int iDefAugm = 0;
                if (!p.TextGetInt(out iDefAugm, IcCSVFile.NEXTWORD) || iDefAugm < 0)
                {
                    return false;
                }

                int iMagicDefen = 0;
                if (!p.TextGetInt(out iMagicDefen, IcCSVFile.NEXTWORD) || iMagicDefen < 0)
                {
                    return false;
                }

                stAffect tmp = new stAffect();
                tmp.iHpAugm = iHpAugm;
                tmp.iAttackAugm = iAttackAugm;
                tmp.iDefAugm = iDefAugm;
                tmp.iMagicDefen = iMagicDefen;

                m_zhuHunAffect[j, i] = tmp;
            }

            // check next line
            p.NextLine();
        }// end for number

        return true;
    }

    #region 注魂

    /// <summary>
    /// Accepts metier 1 to 3 and level 0 to 150 and returns null otherwise.
    /// </summary>
    public stAffect GetZhuHunAffect(int metier, int level)
    {
        if (metier <= 0 || metier >= 4)
            return null;


        if (level < 0 || level >= 151)
            return null;

        return m_zhuHunAffect[metier - 1, level];
    }

    /// <summary>
    /// Returns 0 for a level outside 0 to 150; a table that loaded fine holds at least 1 here, so 0
    /// marks a bad level or a table that was not loaded.
    /// </summary>
    public long GetZhuHunNeedCount(int iLevel)
    {
        if (iLevel < 0 || iLevel >= 151)
            return 0;
             
        return m_iZhuHunNeedCount[iLevel]; 
        
    }

    /// <summary>
    /// Same range rule as GetZhuHunNeedCount: 0 for a level outside 0 to 150.
    /// </summary>
    public long GetZhuHunNeedMoney(int iLevel)
    {
        if (iLevel < 0 || iLevel >= 151)
            return 0;

        return m_iZhuHunNeedMoney[iLevel];

    }

    #endregion

}
