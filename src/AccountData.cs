/*
 * Holds an account's server name, address and port, its credentials, and two reserved integer
 * fields.
 */
using Newtonsoft.Json;

//外网登陆后缓存玩家帐号
public class AccountData
{
    public string servername;

    public string username;

    public string password;

    public string serverIp;

    public int serverPort;

    //预留:Fatal中存储的ID
    public int Id;

    //预留:Fatal中存储的'数据-服务器组合是否有效的标记'
    public int flag;
}
