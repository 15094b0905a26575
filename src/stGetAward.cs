/*
 * Reads an award summary from a packet into item counts and typed values, and can then write both
 * into a StringBuilder through CItemManager. ReadCmd has to run before AppendStringBuilder, or the
 * maps are empty.
 */
using System.Collections.Generic;
using System.Text;

public class stGetAward
{
	public Dictionary<EAwardType, int> m_oValues = new Dictionary<EAwardType, int>();

	public Dictionary<short, short> m_oItems = new Dictionary<short, short>();

	private void Clear()
	{
		m_oValues.Clear();
		m_oItems.Clear();
	}

	public bool ReadCmd(CG_CmdPacket pPacket)
	{
		// Clearing first means a null packet or a second read keeps no entries from the last read.
		Clear();
		if (pPacket == null)
		{
			return false;
		}
		sbyte b = pPacket.ReadSByte();
		// A negative count reads nothing; Dictionary.Add throws on a repeated key.
		for (int i = 0; i < b; i++)
		{
			short key = pPacket.ReadShort();
			short value = pPacket.ReadShort();
			m_oItems.Add(key, value);
		}
		b = pPacket.ReadSByte();
		for (int j = 0; j < b; j++)
		{
			EAwardType eAwardType = (EAwardType)pPacket.ReadSByte();
			// A zero type is skipped without reading its int, so the next type byte follows it
			// directly.
			if (eAwardType != 0)
			{
				int value = pPacket.ReadInt();
				m_oValues.Add(eAwardType, value);
			}
		}
		return true;
	}

	public void AppendStringBuilder(StringBuilder sb)
	{
		if (sb == null)
		{
			return;
		}
		// Typed values are appended before items.
		foreach (KeyValuePair<EAwardType, int> oValue in m_oValues)
		{
			CItemManager.AppendStringBuilder(sb, (int)oValue.Key, oValue.Value);
		}
		foreach (KeyValuePair<short, short> oItem in m_oItems)
		{
			CItemManager.AppendStringBuilder(sb, oItem.Key, oItem.Value);
		}
	}
}
