/// <summary>
/// Where a "go and get it" jump came from and went to: the window hidden for the jump
/// (strClosePanel) and the window opened (strDesPanel), kept in LorviVanDataManager.MatStruct so the
/// way back can show the first one again. Default has both empty.
/// </summary>
public struct stMaterialStruct
{
    public string strClosePanel;
    public string strDesPanel;

    public static stMaterialStruct Default
    {
        get
        {
            stMaterialStruct st;
            st.strClosePanel = string.Empty;
            st.strDesPanel = string.Empty;
            return st;
        }
    }
}
