/*
 * Keeps two labels showing the TCP state and receive delay of the login and map connections.
 * Updates are throttled by an IcRegulator created in Start with 0.5.
 */
using UnityEngine;

public class IcShowNetStatus : MonoBehaviour 
{
    public UILabel m_loginStatus;

    public UILabel m_mapStatus;

    private IcRegulator m_frequency;

    void Start()
    {
        m_frequency = new IcRegulator(0.5f);
    }

	// Update is called once per frame
	void Update () 
    {
        if (m_frequency != null && m_frequency.IsReady())
        {
            UpdateNetStatusLog(CGameWorld.GetApp().LoginNet, m_loginStatus, "login");
            UpdateNetStatusLog(CGameWorld.GetApp().MapNet, m_mapStatus, "map");
        }
	}

    void UpdateNetStatusLog(CNet net, UILabel label, string logMsg)
    {
        if (net == null || label == null)
        {
            return;
        }

        ENetState netStatus = net.GetTcpState();
        int netRecvDelay = net.GetTcpRecvDelay();
        // Divided by 1000 for display, for example 250 shows as 0.25.
        float recvDelaySecs = netRecvDelay / 1000f ;
        // Green only when connected; any other state is red.
        Color color = (netStatus == ENetState.NET_STATE_CONNECTED) ? Color.green : Color.red;


        // Produces text such as "[login] tcpState=NET_STATE_CONNECTED recvDelay=0.25".
        label.text = string.Format("[{2}] tcpState={0} recvDelay={1}", netStatus, recvDelaySecs, logMsg );
        label.color = color;
    }
}
