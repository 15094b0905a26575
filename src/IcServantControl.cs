using UnityEngine;

public class IcServantControl : MonoBehaviour 
{
	#region PRIVATE FIELDS

	[SerializeField]
	private UISprite m_sprite;
	[SerializeField]
	private UILabel m_name;
	private CBaseCreature m_creature;
	[SerializeField]
	private GameObject m_recruitButton;
	
	#endregion
	
	#region PUBLIC PROPERTIES

	/// <summary>
	/// Sets the name of the role.
	/// </summary>
	/// <value>The name of the role.</value>
	public string RoleName
	{
		set
		{
			if(null != m_name)
			{
				m_name.text = value;
			}
		}
	}

	/// <summary>
	/// Sets the sprite.
	/// </summary>
	/// <value>The sprite.</value>
	public string Sprite
	{
		set
		{
			if(null != m_sprite)
			{
				m_sprite.spriteName = value;
			}
		}
	}

	/// <summary>
	/// Inits the data.
	/// </summary>
	/// <param name="creature">Creature.</param>
	public void InitData(CBaseCreature creature)
	{
		m_creature = creature;
		RoleName = creature.GetName();
		Sprite = creature.GetTypeId().ToString();
		UpdateUI();
	}

	/// <summary>
	/// Updates the UI. Compare the taven heros and player's heros
	/// </summary>
	private void UpdateUI()
	{
		int id = m_creature.GetTypeId();
		BoxCollider collider = GetComponentInChildren<BoxCollider>();
		if(collider == null || id < 1)
		{
			return;
		}
		if(CGameWorld.MainRole().FindServantByTypeId(id)!=null)
		{
			RecruitObj = false;
		}
	}

	/// <summary>
	/// Sets the recruit obj.
	/// </summary>
	/// <value>The recruit obj.</value>
	private bool RecruitObj
	{
		set
		{
			if(null != m_recruitButton)
			{
				m_recruitButton.SetActive(value);
			}
		}
	}

	/// <summary>
	/// Adds the tavern servant.
	/// </summary>
	private void AddTavernServant()
	{
		if(CGameWorld.IsGameOnline())
		{
			// The type id is cast to short for the request; the button is hidden at once, without
			// waiting for a reply.
			CGameWorld.GetRoleManager().SendAddServant((short)m_creature.GetTypeId());
			RecruitObj = false;
		}
	}
	
	#endregion
}
