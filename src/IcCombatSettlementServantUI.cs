/*
 * Animates a servant's experience gain on the settlement screen with an icon, a level label, a
 * counting exp label and a progress slider. InitAddExp works out the end level and exp from the
 * old values plus the gain, and InitExp reads them from the role's attributes. Both hand the start
 * and end state to CalculateExp. CalculateExp tweens the counter and then either tweens the slider
 * within one level, or spawns a level-up effect and starts the UpdateServantExp coroutine. That
 * coroutine fills the slider level by level, giving each segment a share of one second. m_role is
 * kept so OnSliderComplete can snap the slider to the role's final state.
 */
using UnityEngine;
using System.Collections;

public class IcCombatSettlementServantUI : MonoBehaviour
{
	[SerializeField]
	UISprite m_icon;
	[SerializeField]
	UILabel m_lvl;
	[SerializeField]
	UILabel m_exp;
	[SerializeField]
	UISlider m_slider;
	[SerializeField]
	GameObject m_lvlUpPrefab;
	/// <summary>
	/// These write-only setters do nothing when their widget is not assigned.
	/// </summary>
	string Icon
	{
		set
		{
			if( null != m_icon)
			{
				m_icon.spriteName = value;
			}
		}
	}
	string Lvl
	{
		set
		{
			if( null != m_lvl )
			{
				m_lvl.text = value;
			}
		}
	}
	string Exp
	{
		set
		{
			if( null != m_exp )
			{
				m_exp.text = value;
			}
		}
	}
	float Slider
	{
		set
		{
			if( null != m_slider )
			{
				m_slider.sliderValue = value;
			}
		}
	}
	
	/// <summary>
	/// m_expValue is recomputed on every CalculateExp, and m_role is the last role shown, read
	/// later by OnSliderComplete.
	/// </summary>
	int m_expValue = 0;
	IcRole m_role = null;
    /// <summary>
    /// index selects a fight servant, or a servant from GetZhenServant when isSaoDang is set; a
    /// missing role leaves the widgets untouched.
    /// </summary>
    public void InitAddExp(int index, int oldLvl, int oldExp, int addExp,bool isSaoDang = false)
    {
        IcRole role = null;
        if (!isSaoDang)
            role = CGameWorld.MainRole().GetFightServant(index);
        else
        {
            role = CGameWorld.MainRole().GetZhenServant(index);
        }
        if (role == null)
        {
            return;
        }
        m_role = role;

        Icon = role.IconSprite;
        Lvl = oldLvl.ToString();

        // Slider fraction is exp over that level's requirement, e.g. 30 of 120 gives 0.25.
        float oldSlider = (float)oldExp / (float)CGameWorld.GetRoleManager().GetLevelExe(oldLvl);
        Slider = oldSlider;

        int maxExp = CGameWorld.GetRoleManager().GetLevelExe(oldLvl);
        int currentLvl = oldLvl;
        int currentExp = oldExp;

        // At most one level is gained: with requirement 100, old exp 80 and gain 50, the result is
        // the next level with 30 exp, even if 30 exceeds that level's requirement.
        if (oldExp + addExp >= maxExp)
        {
            currentLvl = currentLvl + 1;
            currentExp = oldExp + addExp - maxExp;
        }
        else
            currentExp = oldExp + addExp;

        CalculateExp(role, oldLvl, oldExp, currentLvl, currentExp, oldSlider, 0f);

    }

    public void InitExp(int index, int lvl=0, int exp =0, float delayTime = 0f, bool isSaoDang = false)
    {
        IcRole role = null;
        if (!isSaoDang)
            role = CGameWorld.MainRole().GetFightServant(index);
        else
        {
            role = CGameWorld.MainRole().GetZhenServant(index);
        }
		if(role == null) 
		{
			return;
		}
		m_role = role;
		
		Icon = role.IconSprite;
		Lvl = lvl.ToString();
		
		float oldSlider = (float)exp / (float)CGameWorld.GetRoleManager().GetLevelExe(lvl);
		Slider = oldSlider;
		
		// End level and exp are the role's attributes 22 and 23 as they stand when this is called.
		int currentLvl = role.GetAttr(22);
		int currentExp = role.GetAttr(23);
		
		CalculateExp(role,lvl,exp,currentLvl,currentExp,oldSlider,delayTime);
	}
	
	void CalculateExp(IcRole role,int startLvl,int startExp,int endLvl,int endExp,float startSlider,float delayTime)
	{
		// With both start values at zero or below, no animation runs and only the initial slider
		// and level show.
		if( startLvl <= 0 && startExp <= 0 )
		{
			return;
		}
		m_expValue = 0;
		// Gain is the requirements of levels startLvl through endLvl-1, plus endExp, minus
		// startExp; level 3 at 80 of 100 to level 4 at 30 gives 100+30-80 = 50.
		for( int i = startLvl; i < endLvl; ++i )
		{
			m_expValue += CGameWorld.GetRoleManager().GetLevelExe(i);
		}
		m_expValue += endExp;
		m_expValue -= startExp;
		
		// A zero or negative gain is clamped to 1 so the counter always tweens to at least 1.
		if( m_expValue <= 0 )
		{
			m_expValue = 1;
		}
		iTween.ValueTo(this.gameObject,iTween.Hash("from",0,"to",m_expValue,"time",1f,"delay",delayTime,"onupdate","OnUpdateExp"));
		
		float endSlider = (float)endExp / (float)CGameWorld.GetRoleManager().GetLevelExe(endLvl);
		Lvl = endLvl.ToString();
		// The label jumps to the end level at once; if the end is below the start, only the
		// counter animates.
		if( endLvl < startLvl )
		{
			return;
		}
		if( endLvl == startLvl )
		{
			iTween.ValueTo(gameObject,iTween.Hash("from",startSlider,"to",endSlider,"time",1f,"delay",delayTime,"onupdate","OnSliderUpdate"));
		}
		else
		{
			if( null != m_lvlUpPrefab )
			{
                GameObject go = CUtil.AddChild(gameObject, m_lvlUpPrefab);
                if (go != null)
                {
                    go.transform.localPosition = new Vector3(0f, 40f, -10f);
                }
				
			}
			
			// expSum totals the same per-level terms the coroutine uses, so each segment's
			// duration is its share of one second.
			float expSum = 0f;
			for( int i = startLvl; i <= endLvl; ++i )
			{
				if( i == startLvl )
				{
					expSum += (1f - startSlider) * CGameWorld.GetRoleManager().GetLevelExe(startLvl);
				}
				else if( i == endLvl )
				{
					expSum += endSlider * CGameWorld.GetRoleManager().GetLevelExe(endLvl);
				}
				else
				{
					expSum += CGameWorld.GetRoleManager().GetLevelExe(endLvl-i+1);
				}
			}
            
			StartCoroutine(UpdateServantExp(startLvl,startSlider,endLvl,endSlider,expSum,delayTime));
		}
	}
	void OnUpdateExp(float val)
	{
		Exp = ((int)val).ToString();
	}
	void OnSliderUpdate(float val)
	{
		// Values outside 0 to 1 are reset to 0 instead of clamped.
		if( val < 0 || val > 1)
		{
			val = 0;
		}
		Slider = val;
	}
	void OnSliderComplete()
	{
		if( m_role == null )
		{
			return;
		}
		// Snaps the slider to the role's current attributes once the last segment ends.
		int currentLvl = m_role.GetAttr(22);
		int currentExp = m_role.GetAttr(23);
		Slider = (float)currentExp / (float)CGameWorld.GetRoleManager().GetLevelExe(currentLvl);
	}
	IEnumerator UpdateServantExp(int oldLvl,float oldSlider,int currectlvl,float currectSlider,float expSp,float delayTime)
	{
		// Waiting first keeps the slider segments in step with the delayed counter tween.
		yield return new WaitForSeconds(delayTime);
		float exp = 0f;
		for( int i = oldLvl; i <= currectlvl; ++i )
		{
			if( i == oldLvl )
			{
				exp = (1f - oldSlider) * CGameWorld.GetRoleManager().GetLevelExe(oldLvl);
				// Segment time is its exp over expSp seconds, e.g. 50 of a 200 total gives 0.25 s.
				iTween.ValueTo(gameObject,iTween.Hash("from",oldSlider,"to",1,"time",1f*(exp/expSp),"onupdate","OnSliderUpdate"));	
			}
			else if( i == currectlvl )
			{
				exp = currectSlider * CGameWorld.GetRoleManager().GetLevelExe(currectlvl);
				// Later segments start at 0.01, and only this last one triggers OnSliderComplete.
				iTween.ValueTo(gameObject,iTween.Hash("from",0.01f,"to",currectSlider,"time",1f*(exp/expSp),"onupdate","OnSliderUpdate","oncomplete","OnSliderComplete"));	
			}
			else
			{
				exp = CGameWorld.GetRoleManager().GetLevelExe(currectlvl-i+1);
				iTween.ValueTo(gameObject,iTween.Hash("from",0.01f,"to",1,"time",1f*(exp/expSp),"onupdate","OnSliderUpdate"));	
			}
			// Waiting out each segment's duration makes the tweens run one after another rather
			// than overlapping.
			yield return new WaitForSeconds(1f*(exp/expSp));
		}
	}
}
