/*
 * Holds the data behind showing a role and the per-model animator state tables that drive its
 * actions. SetAnimatorModelInfo turns the string-based IcAnimatorInfoEntry records into one
 * IcAnimatorStateInfo per state. AddAnimatorTimerEvent then attaches keyframe events, but only to
 * states that already exist, so it has to run after SetAnimatorModelInfo. SortAndCheckEvent orders
 * and validates those events and numbers the OnHit events. InitTimeSpan reduces them to normalized
 * fractions, which the state info multiplies by a clip length to get seconds. The remaining
 * classes are plain records for NPC, guide and stage data that fetch their text through
 * Language.Get.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class IcRoleShowData
{
    public int id; // roldIdentity
	public IcRoleModel model;//rolemodel 
    public float modelScale; // roleModel内部的缩放系数
	public float modelViewScale; // 缩放系数 - 动态更改，用于角色行走动画等特殊显示
    public bool bShowTitle=true; // 显示 头 顶称号
	public bool bShowHP=true; // 显示 头 顶 血条
	public bool bShowShadow=true; // 显示 脚 底 阴影
    public int[] showEquipTable = new int[7];
    public float animationSpeedRate = 1.0f; // 主要用于NPC的名贤情况的特殊控制

    public float runTurnTime = 0.2f; // icRole每次转身轴向锁定时间
    public float attackTurnTime = 0.1f; // icRole攻击转身时间
};
public class IcRoleModel
{
	public int id; // modelId
	public string modelName;// 模型名字
	public string path; // role模型路径 - filepath
	
	//注意,atk只代表攻击,不及技能和法术
	public bool m_animatorExist;
	//每个state一个信息,作为一个快速寻址表
	private Dictionary<eAnimatorState, IcAnimatorStateInfo> m_stateInfos = new Dictionary<eAnimatorState, IcAnimatorStateInfo> ();
	//需要播放动作的所有state列表
	private List<eAnimatorState> m_states = new List<eAnimatorState> ();
	//出招顺序,根据这个可以判断是否是最后一击
	private eAnimatorState m_lastAtk = eAnimatorState.atk0;

	/// <summary>
	/// Returns the live list, not a copy, so any change a caller makes also changes what
	/// SortAndCheckEvent iterates over.
	/// </summary>
	public List<eAnimatorState> GetStates()
	{
		return m_states;
	}
	
	/// <summary>
	/// This lookup never creates an entry, so it returns null for any state that
	/// SetAnimatorModelInfo did not load.
	/// </summary>
	public IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState) 
	{
		return GetAnimatorStateInfo (eState, false);
	}

	//需要新建的时候一般是该state实现了
	private IcAnimatorStateInfo GetAnimatorStateInfo(eAnimatorState eState, bool bCreate)
	{
		IcAnimatorStateInfo info = null;
		if(!m_stateInfos.TryGetValue(eState, out info))
		{
			// Creating adds the state to both the dictionary and m_states in one step, which keeps
			// the two collections matched.
			if(bCreate)
			{
				info = new IcAnimatorStateInfo ();
                info.eState = eState;
				m_stateInfos.Add(eState, info);
				m_states.Add(eState);

				// Keeps the attack state with the highest enum value. For example, loading atk0,
				// atk2 and then atk1 leaves m_lastAtk at atk2. If no attack state is loaded it
				// stays atk0.
				if(IcAnimatorState.IsAtkState(eState) && eState > m_lastAtk)
				{
					m_lastAtk = eState;
				}
			}
		}
		return info;
	}

	public void SetAnimatorModelInfo(IcAnimatorModelInfo modelInfo)
	{
		// When this returns early, m_animatorExist stays false and no state is created.
		if (modelInfo == null || modelInfo.states == null)
			return;

		m_animatorExist = true;

		foreach (IcAnimatorInfoEntry entry in modelInfo.states)
		{
			if (entry == null) continue;

			//无论何种情况,动画数据总是准备好了
			eAnimatorState esFinal = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), entry.stateTagName);
			IcAnimatorStateInfo info = GetAnimatorStateInfo (esFinal, true);
			info.animationLength = entry.animationClipLength;

            foreach (string item in entry.transitionsTo)
            {
                try
                {
                    eAnimatorState es = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), item);

                    // Dictionary.Add throws on a repeated target state, and that error is caught
                    // and logged here together with parse errors.
                    info.transitionsTo.Add(es, entry.GetTransitionTime(item));
                }
                catch (Exception ex)
                {
                    IcLog.LogWarning(string.Format("SetAnimatorModelInfo, Enum.Parse error, mode={3}, state={4}, toState={0}, type={1}, exception={2}, ", item, typeof(eAnimatorState), ex, entry.modelName, entry.stateTagName));
                }
            }

			foreach (string item in entry.transitionsToAtkSkl) 
			{
				// Unlike transitionsTo, a parse error here is not caught and ends the whole load.
				eAnimatorState es = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), item);

				info.transitionsToAtkSkl.Add(es);
			}

			foreach (string item in entry.transitionsFromAtkSkl) 
			{
				eAnimatorState es = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), item);

				info.transitionsFromAtkSkl.Add(es);
			}
		}
	}

	/// <summary>
	/// An unknown state gets a fresh empty list, so callers can iterate safely, but anything added
	/// to that list is not stored.
	/// </summary>
	public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList(eAnimatorState eState)
	{
		IcAnimatorStateInfo info = GetAnimatorStateInfo (eState);
		if (info == null)
			return new List<IcAnimatorTimerEvent> ();
		return info.GetAnimatorTimerEventList ();
	}

	public void AddAnimatorTimerEvent(IcAnimatorTimerEvent e)
	{
		if (e == null)
			return;		
		
		// Uses the non-creating lookup, so events for states that were never loaded are logged and
		// dropped.
		IcAnimatorStateInfo info = GetAnimatorStateInfo (e.state);
		
		if (info != null) 
		{
			info.AddAnimatorTimerEvent (e);
		} 
		else 
		{
			IcLog.LogWarning(string.Format ("{0}, state={1} not found.", modelName, e.state));
		}
	}

    //确保每个state有一个OnExit事件
	public bool SortAndCheckEvent( )
	{
        //排序并确保正确性，所有StateInfo中的事件
		foreach (IcAnimatorStateInfo info in m_stateInfos.Values) 
		{
			// Sorts by underlying enum value.
			info.transitionsToAtkSkl.Sort();
			info.transitionsFromAtkSkl.Sort();

			List<IcAnimatorTimerEvent> events = info.GetAnimatorTimerEventList ();
			// Sorts in place with IcAnimatorTimerEvent.CompareTo, by normalizedTime ascending, so
			// a well-formed state ends with its OnExit event.
			events.Sort();

            //所有state中事件都要有,包含一个OnExit事件,排序后应当是最大的一个事件
			if(events.Count == 0)
			{
				// An empty list only logs a warning, and the state still goes on to the length
				// check and hit numbering.
				IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> AnimatorTimerEventList count is 0. ", id, modelName, info.eState));
            }
            else 
                if (events[events.Count - 1].eventType != "OnExit")
                {
                    IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> don't have OnExit event with biggest normalizedTime.", id, modelName, (events[events.Count - 1].state)));
                    // Returns at the first failing state. States not yet visited, in the
                    // dictionary's enumeration order, skip ProcessOnHitEventData.
                    return false;
                }
               
			if(Mathf.Approximately(info.animationLength, 0.0f))
			{
				IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> animationLength == 0, please exec [Customize/AnimatorExporter]. ", id, modelName, info.eState));
				return false;
			}
                
			// Runs after the sort, so hitIndex values follow time order.
			info.ProcessOnHitEventData(id, modelName);
		}



        //还要确认，工具载入的动作状态拥有最基本的事件时间(至少有OnExit)
		List<eAnimatorState> list = GetStates ();
		if(list != null)
		{
			foreach( eAnimatorState eState in list)
			{
				if(!m_stateInfos.ContainsKey(eState))
				{
					IcLog.LogWarning(string.Format("roleModel {0}-{1} : <{2}> don't have any event, need OnExit event at least.", id, modelName, eState));
					return false;
				}
			}
		}

		return true;
	}

	//验证跑动速度对齐
	public bool CheckRunSpeed()
	{
		bool bRunSucc = true;

		//奔跑状态都可以协商速度
		IcAnimatorStateInfo [] stateInfos = new IcAnimatorStateInfo[2]{
			GetAnimatorStateInfo(eAnimatorState.arun),
			GetAnimatorStateInfo(eAnimatorState.run)
		};

		
		for(int i= 0; i<2; i++)
		{
			IcAnimatorStateInfo item = stateInfos [i];
			// Missing states are skipped. A speed under 0.1 is replaced by 5.0, so the model stays
			// usable but the call reports failure. For example, runSpeed 0.05 becomes 5.0 and the
			// method returns false.
			if (item != null && item.runSpeed < 0.1f) 
			{
				IcLog.LogError(string.Format("runSpeed not found or too small, model = {0}-{1}, runSpeed = {2}.", id, modelName, item.runSpeed));
				item.runSpeed = 5.0f;
				bRunSucc = false;
			}
		}
		
		return bRunSucc;
	}

	//需要将AnimatorTimerEvent中开始和结束信息有效化
	public void InitTimeSpan()
	{
		foreach(KeyValuePair<eAnimatorState, IcAnimatorStateInfo> sateKVP in m_stateInfos)
		{
			eAnimatorState animatorItem = sateKVP.Key;
			IcAnimatorStateInfo info = sateKVP.Value;
			
			List<IcAnimatorTimerEvent> events = info.GetAnimatorTimerEventList ();
			if(events == null)
				continue;

			//计算关键帧上的战斗信息, 并开始转化为该动画的战斗信息
			float endTime = 0.0f;
			// Starts at the full clip and is lowered to the earliest OnExit.
			float exitTime = 1.0f;
			float hitTime = 0.0f;

			float moveStart = 0.0f;
			// Lowered to the earliest OnMoveEnd or OnExit, whichever comes first.
			float moveEnd = 1.0f;
			
			foreach(IcAnimatorTimerEvent cur in events)
			{
				if (cur == null)
					continue;

				if(cur.eventType == "OnMoveStart")
				{
					// Each OnMoveStart overwrites the last, so after sorting the latest one wins.
					moveStart = cur.normalizedTime;
				}
				else if(cur.eventType == "OnMoveEnd" || cur.eventType == "OnExit")
				{
                    if (moveEnd > cur.normalizedTime)
                        moveEnd = cur.normalizedTime;

					if(cur.eventType == "OnExit"){
						
						if(exitTime > cur.normalizedTime)
						{
							exitTime = cur.normalizedTime;
						}
					}
				}
				else if(cur.eventType == "OnHit")
				{
					// Keeps the latest OnHit. Example: OnMoveStart 0.2, OnHit 0.4, OnHit 0.6 and
					// OnExit 0.9 give a move span of 0.7, a time span of 0.9 and a hit time of
					// 0.6.
					if(hitTime < cur.normalizedTime)
					{
						hitTime = cur.normalizedTime;  // from 0.0 to 1.0
					}	
				}
			}

			//移动距离阶段
			float moveTimeSpan = moveEnd - moveStart;
			// A start at or after the end falls back to the whole clip.
			if(moveTimeSpan <= 0.0f)
			{
				moveTimeSpan = 1.0f;
				IcLog.LogWarning(string.Format("roleModel Id = {0} , {1} moveTimeSpan error.", id, animatorItem));
			}
			info.SetMoveNormalizedTimeSpan(moveTimeSpan);
			
			float timeSpan = exitTime - endTime;
			if(timeSpan <= 0.0f)
			{
				timeSpan = 1.0f;
				IcLog.LogWarning(string.Format("roleModel Id = {0} , {1} timeSpan error.", id, animatorItem));
			}
			info.SetNormalizedTimeSpan(timeSpan);
			
            //一次攻击时,表现层打击时间设置
			float onHitTimeSpan = hitTime - endTime;
			// This can only exceed 1 if an event time is above 1. With no OnHit event the result
			// stays 0.
			if(onHitTimeSpan > 1.0f)
			{
				onHitTimeSpan = 1.0f;
				IcLog.LogWarning(string.Format("roleModel Id = {0} , {1} hitTime error.", id, animatorItem));
			}
			info.SetNormalizedOnHitTime(onHitTimeSpan);
		}
	}

	/// <summary>
	/// Relies on m_lastAtk, which is set while states are created in SetAnimatorModelInfo.
	/// </summary>
	public bool IsLastAtk(eAnimatorState eState)
	{
		return eState == m_lastAtk;
	}
};

public class IcRuntimeAnimatorControllerInfo
{

    public string assetPath;
    public RuntimeAnimatorController loadedController;

	/// <summary>
	/// GetRuntimeAnimatorControllerInfo fills this with each state's clip length.
	/// </summary>
	public Dictionary<eAnimatorState, float> transitionsTo = new Dictionary<eAnimatorState, float>();
};

public class IcAnimatorTimerEvent : System.IComparable
{
	public string stateName; //state或者substate的名字 动画名
	public eAnimatorState state; // 可能是state也可能是substate,动作状态
	public string eventType; // 事件类型
	public float normalizedTime; // 关键时间点, eventType所指事件的时间点 - 约定为0.0-1.0来表示几十帧之中的关键帧
	public string stringParamter; // 字符串参数
	public float floatParameter; // 浮点数值参数
	public int intParameter; // 整数数值参数
	public int hitIndex; // 几连击

	public IcAnimatorTimerEvent()
	{
		
	}
	
	/// <summary>
	/// Orders by normalizedTime ascending. A null or non-event argument compares as equal (0), and
	/// List.Sort may reorder events that have equal times.
	/// </summary>
	public int CompareTo(object obj)
	{
		int result = 0;
		IcAnimatorTimerEvent e = obj as IcAnimatorTimerEvent;
		if(e != null && normalizedTime > e.normalizedTime)
			result = 1;
		else if(e != null && normalizedTime < e.normalizedTime)
			result = -1;
		
		return result;
	}
}

public class IcHpEvent
{
	public eHpEventType eType;
	public int hitState;
	public int num;
	public float startTime;
	public IcRole caster;
};
public class IcAnimatorStateInfo
{
    public eAnimatorState eState; // 状态枚举码
    public float runSpeed;
    public float motionDistance;

    //动画片段长度：注意，模型动画长度固定，但修改过模型动画的速度，该状态的时间长度不固定！！！
    public float animationLength;

    //此次动作过程中时间点的比例关系 - OnHit 需要计算
    float moveNormalizedTimeSpan;
    /// <summary>
    /// These fractions of the clip are set by IcRoleModel.InitTimeSpan and turned into seconds by
    /// the getters below.
    /// </summary>
    float normalizedTimeSpan;
    float normalizedOnHitTime;

    //不直接打印伤害
    public bool showDamage = false;
    //动作状态中关键帧的命中数量
    public int hitCount;

    List<IcAnimatorTimerEvent> events = new List<IcAnimatorTimerEvent> ();
    //可以转往的状态 - 影响连击执行效果(动画切换时间)
    public Dictionary<eAnimatorState, float> transitionsTo = new Dictionary<eAnimatorState, float>();
    //可以转向攻击招式的状态集
    public List<eAnimatorState> transitionsToAtkSkl = new List<eAnimatorState>();
    //可以从攻击招式转往的状态集
    public List<eAnimatorState> transitionsFromAtkSkl = new List<eAnimatorState>();

    //默认下一个状态，用于状态循环
    public eAnimatorState eStateTo = eAnimatorState.await;

    public void AddAnimatorTimerEvent(IcAnimatorTimerEvent e)
	{
		if (e == null)
			return;

        if(e.eventType == "OnBleed")
        {
            // An OnBleed event switches showDamage on, and it is never switched back here.
            showDamage = true;
        }

		events.Add (e);
	}

	public List<IcAnimatorTimerEvent> GetAnimatorTimerEventList()
	{
		return events;
	}

	public void SetMoveNormalizedTimeSpan(float num)
	{
		moveNormalizedTimeSpan = num;
	}

	/// <summary>
	/// externalLength lets a caller pass a length that reflects a changed playback speed. For
	/// example, with a 2.0 second clip and a span of 0.7 this returns 1.4.
	/// </summary>
	public float GetMoveTimeSpan(bool bUseExternalLength, float externalLength)
	{
		if (bUseExternalLength)
			return externalLength * moveNormalizedTimeSpan;
		else
		{
			return animationLength * moveNormalizedTimeSpan;
		}
	}
	
	public void SetNormalizedTimeSpan(float num)
	{
		normalizedTimeSpan = num;
	}
	
	public float GetTimeSpan(bool bUseExternalLength, float externalLength)
	{
		if (bUseExternalLength)
			return externalLength * normalizedTimeSpan;
		else
		{
			return animationLength * normalizedTimeSpan;
		}
	}
	
	public void SetNormalizedOnHitTime(float num)
	{
		normalizedOnHitTime = num;
	}
	
	public float GetOnHitTime(bool bUseExternalLength, float externalLength)
	{
		if (bUseExternalLength)
			return externalLength * normalizedOnHitTime;
		else
		{
			return animationLength * normalizedOnHitTime;
		}
	}

	public bool TryTransitionTo(eAnimatorState toState)
	{
        // Only checks whether the target is listed. It changes no state.
        return transitionsTo.ContainsKey(toState);
	}

	// 改变转向状态
	public bool SetTransitionToDefault(eAnimatorState to)
	{
		//状态未设定的情况下
		if(to != eAnimatorState.none && !transitionsTo.ContainsKey(to))
		{
				return false;
		}
        // none is always accepted, and any other target must already be in transitionsTo.
        eStateTo = to;
        return true;
	}

	// 获得转换动画所需时间
	public float GetTransitionTimeSpan(eAnimatorState eState, bool bUseExternalLength, float externalLength)
	{
        float tSpan=0f;
        // A target that is not listed leaves tSpan at 0, so the result is 0 seconds.
        transitionsTo.TryGetValue(eState, out tSpan);//未设置将不会赋值
		if (bUseExternalLength)
			return externalLength * tSpan;
		else
		{
			return animationLength * tSpan;
		}
	}


    //检查关键帧的配置:OnHit时间点
	public void ProcessOnHitEventData(int modelId, string modelName)
	{	
        //对于某些状态有OnHit关键帧的状态进行加工,使他能被命中机制使用
		if(IcAnimatorState.IsAtkState(eState)|| IcAnimatorState.IsSklState(eState))
		{
			// Numbers OnHit events 0, 1, 2 in list order, which is time order once
			// SortAndCheckEvent has sorted them. hitCount is not reset first.
			for(int i=0; i<events.Count; i++)
			{
				IcAnimatorTimerEvent curEvent = events[i];
				if (curEvent != null && curEvent.eventType == "OnHit") 
				{
					curEvent.hitIndex = hitCount;
					hitCount++;
				}
			}
			// Only attack and skill states are required to have an OnHit event.
			if(hitCount < 1)
			{
				IcLog.LogError(string.Format("OnHit Event not found, model = {0}-{1}, state = {2}.", modelId, modelName, eState));
			}
		}
	}
}

/// <summary>
/// Holds state names as strings. IcRoleModel and IcAnimatorModelInfo parse them into eAnimatorState
/// values.
/// </summary>
public class IcAnimatorInfoEntry
{
	public string modelName;
	public string stateTagName; 
	public string motionName;
	public float animationClipLength;

	public List<string> transitionsTo = new List<string>();
	public List<string> transitionsFrom = new List<string>();

	public List<string> transitionsToAtkSkl = new List<string>();
	public List<string> transitionsFromAtkSkl = new List<string>();

	public Dictionary<string, float> transitionsToTime = new Dictionary<string, float>();

	public float GetTransitionTime(string toState)
	{
		float firstTime = 0f;
		// A target with no recorded time gives 0.
		transitionsToTime.TryGetValue(toState, out firstTime);
		return firstTime;
	}
}

public class IcAnimatorInfo
{
	public Dictionary<string, IcAnimatorModelInfo> animators;

    //获取模型的动作信息 支持创建
	public IcAnimatorModelInfo GetAnimatorModelInfo(string modelName, bool bCreate)
	{
		// A null dictionary returns null even when bCreate is true.
		if (animators == null)
			return null;

		IcAnimatorModelInfo modelInfo = null;
		if(!animators.TryGetValue(modelName, out modelInfo))
		{
			if(bCreate)
			{
				modelInfo = new IcAnimatorModelInfo();
				modelInfo.modelName = modelName;
				animators.Add(modelName, modelInfo);
			}
		}
		return modelInfo;
	}
}

public class IcAnimatorModelInfo
{
	public string modelName;
	public List<IcAnimatorInfoEntry> states = new List<IcAnimatorInfoEntry>();

	//获取运行期动画控制器信息
	public IcRuntimeAnimatorControllerInfo GetRuntimeAnimatorControllerInfo()
	{
		IcRuntimeAnimatorControllerInfo info = new IcRuntimeAnimatorControllerInfo ();
		info.assetPath = modelName;
		
		foreach(IcAnimatorInfoEntry entry in states)
		{
			if(entry != null)
			{
				// An unknown tag throws here, and a repeated tag makes the Add on the next line
				// throw.
				eAnimatorState esFinal = (eAnimatorState)System.Enum.Parse(typeof(eAnimatorState), entry.stateTagName);
				info.transitionsTo.Add(esFinal, entry.animationClipLength);
			}
		}
		return info;
	}
}

public class IcNpcListData
{
    public IcRoleInfo role;
    public Vector3 position;
}
public class IcPlayerName
{
	public string lastname;
	public string firstname;
}

//npc对话
public class IcNPCDialog 
{
	public int iId;
	private string iDialog;
    public int iMusicCount;
    public List<string> iMusicList;

	public string GetDialog()	
	{
		// Fetches the text again on every call and caches it in iDialog.
		iDialog = Language.Get (iId.ToString(), "npcDialog");
		return iDialog;
	}	
	~IcNPCDialog()
	{
		
	}	
}
                                            
public class IcGradeGuild 
{
	public int iLvl;
	public int iPanel;
	private string iName;
	public int iChildIndex;
    public int iCount;
    public int[] iContents;

	public string GetName()
	{
		// The text key is the level, not an id.
		iName = Language.Get(iLvl.ToString(), "gradeGuildDesc");
		return iName;
	}
	~IcGradeGuild()
	{
		
	}
}


public class IcButtonGuide
{
	public int m_iLvl;
	public int m_iGuideId;
	public int m_iButtonIndex;
	public bool m_iShow;
	public IcButtonGuide()
	{
		m_iLvl = 0;
		m_iGuideId = 0;
		m_iButtonIndex = 0;
		m_iShow = false;
	}
}

public class stMiJingData
{
	public int iId;
	public int iLandId;
	public int iIndex;
	public int[] iFightId = new int[5];
	public int iNeedStar;
	public int iExtraIdx;
	public int iBossType;
	
	public int[] iAwardType = new int[2];
	public int[] iAwardVals = new int[2];
	private int iAwardCount;
	
	private string strName = string.Empty;
	private string strDesc = string.Empty;
	
	public stMiJingData()
	{
		for(int i = 0; i<5; i++)
		{
			iFightId[i] = 0;	
		}
	}
	
	public string GetName()
	{
		string sId = iId.ToString();
		strName = Language.Get(sId, "mijingName");
		return strName;
	}
	
	public string GetFgtName(int idx)
	{
		// Index 0 to 4 maps to key suffix 1 to 5. Any other index returns null.
		if(idx>=0 && idx<5)		
		{
			string sId = iId.ToString();
			return Language.Get(sId, "mijingFightName"+(idx+1).ToString());
		}
		return null;	
	}
	
	public string GetDesc()
	{
		string sId = iId.ToString();
		strDesc = Language.Get(sId, "mijingDesc");
		return strDesc;
	}
	
	public int GetAwardCount()
	{
		// Counts award slots whose type is nonzero. For example, types {3, 0} give 1.
		iAwardCount=0;
		for(int i = 0; i<2; i++)
		{
			if(iAwardType[i]!=0)
			{
				iAwardCount++;
			}
		}
		return iAwardCount;
	}
	
	~stMiJingData()
	{}
}


public class stMiJingPlayer
{
    public int iState;
    public stMiJingData pMiJingInfo;
    public int iNowFightIndex = -1;

    public bool IsCheckEven(int v)
    {
        // True if any bit of v is set. With iState 0b101 and v 0b110 this is true, while
        // IsCheckAll returns false because bit 0b010 is clear.
        if ((v & iState) != 0)
        { return true; }
        return false;
    }

    public void SetCheckEven(int v)
    {
        // Bits are only ever added here. Nothing in this class clears them.
        iState |= v;
    }

    public bool IsCheckAll(int v)
    {
        if ((iState & v) == v)
        { return true; }
        return false;
    }

}

// 人物特效播放数据 - 相关基础信息
public class stRoleEffectData
{
	public int deathEffectId; // 死亡特效id
	public eActorNode actorNode; // 该特效使用时会挂的角色节点名
	public bool bFollow; // 是否跟随,挂节点的时候要选择是否跟随根节点
}
