/// <summary>
/// Holds a product's id, name, code, two prices, type, diamond amount, and base and first values.
/// </summary>
public class stVipChargeData
{
	public int m_iPId;

	public string m_strPName;

	public float m_iPrice;

	public int m_iType;

	public int m_iWPrice;

	public int m_iDiamond;

	public string m_strPCode;

	public int m_iBase;

	public int m_iFirst;
}
