/*
 * Turns server commands into client state and UI changes. Each public static handler takes a
 * command id and a CG_CmdPacket, usually reads a leading sub-command byte, then reads the rest of
 * the payload field by field in exactly the order the sender wrote it. The handlers reach game
 * state through CGameWorld accessors and reach panels through IcCommonUIManager.Instance; many
 * panels are null-checked before use. Many branches call WaitClose with a specific EWaitType
 * first, which dismisses the wait indicator tied to the request being answered. Handlers return
 * false for a null packet or a failed nested read, and true otherwise. State such as m_bReconnect,
 * m_bReplaceServant, m_bshopReconnect and GivePetItemNum carries information from one packet to
 * the next, so the order in which replies arrive changes the outcome.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds only static packet handlers and two private message-box callbacks. The empty constructor
/// means an instance carries no state of its own; the handlers work entirely through static
/// accessors such as CGameWorld, IcCommonUIManager.Instance and the message queues.
/// </summary>
internal class CNetReceiver
{
	public CNetReceiver()
	{
		
	}
	
	/// <summary>
	/// Handles the login-chat result byte. Both success codes save the login panel preferences,
	/// mark the login connection as logged in, and then either select role 0 or switch to role
	/// creation. The have-map code connects to a scene server. The SDK auth code stores credentials
	/// and opens account input. Every other code closes the login connection and its wait, and then
	/// shows a message chosen by the code.
	/// </summary>
	public static bool net_r2c_login_chat(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		// The result byte decides how much more of the packet is read, and each branch below
		// consumes a different payload. Reading a field that the server did not write for that
		// code would shift every later value.
		sbyte nResult = pPacket.ReadSByte();
		switch (nResult)
		{
			case (sbyte)EMRLoginChat.eLogin_Ok:
			// Both success codes share this block. Only eLogin_Ok carries the extra password and
			// GM fields, which are skipped for eLogin_Ok_Yun.
			case (sbyte)EMRLoginChat.eLogin_Ok_Yun:
				{
                    if (IcCommonUIManager.Instance.LoginPanelManage != null)
	                {
                        // Preferences are saved only while the login panel still exists. OnLogin
                        // then runs whether or not the panel was there.
                        IcCommonUIManager.Instance.LoginPanelManage.SavePlayerPref();
	                }
					
					CGameWorld.GetApp().LoginNet.OnLogin();
					if (nResult != (sbyte)EMRLoginChat.eLogin_Ok_Yun)
					{
						int nNewPwd = pPacket.ReadInt();
						CGameWorld.GetApp().MapNet.NewPwd = nNewPwd;
						// The GM level byte is read only to move past it; the byte after it is the
						// one stored in GMPower. Dropping either read would shift the servant
						// count that follows.
						sbyte GMLVL = pPacket.ReadSByte();		//	GM权限
						CGameWorld.GetApp().GMPower = pPacket.ReadSByte();
					}
					
					// The count is read as an int into a long. Any positive value selects role
					// index 0 at once. Zero or a negative value closes the login wait and sets the
					// next status to role creation. For example, a count of 2 selects the first
					// role, and a count of 0 opens role creation.
					long nServantNum = pPacket.ReadInt();
					if (nServantNum > 0)
					{
						CGameWorld.GetGameHandler().SelectRole(0);
					}
					else
					{
						CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
						CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusCreateRole;
					}
				}
				break;
			case (sbyte)EMRLoginChat.eLogin_Have_Map:
				{
					// The address string is read to keep the packet position aligned and is then
					// replaced by the app's ServerIp. The scene connection therefore uses the
					// locally held address together with the port from the packet.
					string strServerIp = pPacket.ReadString();
					strServerIp = CGameWorld.GetApp().ServerIp;
					short nServerPort = pPacket.ReadShort();
					int nDataID = pPacket.ReadInt();
					// DataId is assigned to MapNet before ConnectSceneServer is called. Keep this
					// order if the connect path reads the id.
					CGameWorld.GetApp().MapNet.DataId = nDataID;
					CGameWorld.GetApp().ConnectSceneServer(strServerIp, nServerPort);
				}
				break;
			//登录成功获取验证码
			case (sbyte)EMRLoginChat.eSDK_Login_Success_Get_Authcode:
				// This code reads nothing more from the packet. It switches the SDK type and
				// writes the user name and password currently held by the app into PlayerPrefs.
				CGameWorld.GetSDKManager().SetSDKType(LoginPlatformType.Platform_QiDongPlay);
				PlayerPrefs.SetString("userName", CGameWorld.GetApp().UserName); // 保存用户名
				PlayerPrefs.SetString("userPassword", CGameWorld.GetApp().UserPwd);   // 保存密码

				// The register window is removed and the account input window is added, which
				// returns the player to credential entry. SaveKOSdkType then persists the SDK
				// choice through the UI manager.
				IcCommonUIManager.Instance.DeleteWindow("registerpanel");
				CGameWorld.GetUIManager().AddWindow("loginAccountInput");
				CGameWorld.GetUIManager().SaveKOSdkType();
				break;
			default:
				// Every failure code first closes the login connection and the login wait
				// indicator; the inner switch then only picks the message. Codes with no inner
				// case still get this cleanup, plus an error log.
				CGameWorld.GetApp().LoginNet.OnClose(false);
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
				switch (nResult)
				{
					case (sbyte)EMRLoginChat.eLogin_ErrorName:
						IcMessageQueue.PushMessage(Language.Get("error_login_name"));
						break;
					case (sbyte)EMRLoginChat.eLogin_CreateUser:
						IcMessageQueue.PushMessage(Language.Get("error_login_create_user"));
						break;
					case (sbyte)EMRLoginChat.eLogin_ErrUser:
						IcMessageQueue.PushMessage(Language.Get("error_login_user"));
						break;
					case (sbyte)EMRLoginChat.eLogin_ErrPass:
						IcMessageQueue.PushMessage(Language.Get("error_login_pwd"));
						break;
					case (sbyte)EMRLoginChat.eLogin_HaveUser:
						IcMessageQueue.PushMessage(Language.Get("error_user_have"));
						break;
					case (sbyte)EMRLoginChat.eLogin_ErrVer:
						IcMessageQueue.PushMessage(Language.Get("error_game_ver"));
						break;
					case (sbyte)EMRLoginChat.eLogin_Full:
						// A full server shows a prompt only while the game is in the loading
						// status. The prompt's callback, ClickLoginAgain, retries the login. In
						// any other status nothing is shown.
						if(CGameWorld.GetApp().CurrentGameStatus == EGameStatusType.EGameStatusLoading)
						{
							IcMessageBox.ShowMessage(Language.Get("error_login_again"), ClickLoginAgain);
						}
						break;
					// This code gets the shared cleanup above and no message.
					case (sbyte)EMRLoginChat.eLogin_Have_Other:
						break;
					//装备非常规封包
					case (sbyte)EMRLoginChat.LOGIN_ERR_PLAYER_ITEM:
						{
							// For this code the packet carries one string, which is shown exactly
							// as received in a message box.
							string name = pPacket.ReadString();
							IcMessageBox.ShowMessage(name);
						}
						break;
					default:
						IcLog.LogError(string.Format("Unhandled r2c_login_chat cmd = {0}", nResult));
						break;
				}
				break;
		}

		// Any non-null packet yields true, including unrecognised result codes, which are only
		// logged.
		return true;
	}
	
	/// <summary>
	/// Message-box callback for the full-server prompt. It ignores its arguments and asks the login
	/// connection to log in again.
	/// </summary>
	private static void ClickLoginAgain(params object[] args)
	{
		CGameWorld.GetApp().LoginNet.LoginAgain();
	}
	
	/// <summary>
	/// Handles role-management replies from the login server. A deletion refreshes the role list
	/// and logs in again. A creation closes the create wait and, when the new role is added,
	/// selects role 0 and reports tracking and BI events. The listed error codes close both waits
	/// and show a localised error.
	/// </summary>
	public static bool net_l2c_login_server(short cmdId, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		sbyte nResult = pPacket.ReadSByte();
		switch(nResult)
		{
		case (sbyte)EMLServer.eLogin_Del:
			// LoginAgain runs whether or not DeletePlayerRole succeeded. Only the role-list
			// refresh depends on a successful delete.
			if (CGameWorld.GetGameHandler().DeletePlayerRole(pPacket))
			{
				IcRoleSelected roleSelected = IcCommonUIManager.Instance.RoleSelectedManage;
				if (roleSelected != null)
				{
					roleSelected.Refresh();
				}
			}
			CGameWorld.GetGameHandler().LoginAgain();
			break;
		case (sbyte)EMLServer.eLogin_Ok:
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
			// AddPlayerRole reads the new role from the packet. If it fails, the create wait is
			// already closed, but no role is selected and no events are sent.
			if (CGameWorld.GetGameHandler().AddPlayerRole(pPacket))
			{
				CGameWorld.GetGameHandler().SelectRole(0);
				// The create-role tracking event and both BI messages are sent only after a
				// successful add, so each created role reports once.
				CGameWorld.GetSDKManager().DoTrackEvent(SDKManager.TrackEvent.TrackEvent_CreateRole);
				CGameWorld.GetScribeManage().sendBiMessage("RegistAccount");
				CGameWorld.GetScribeManage().sendBiMessage("CreateRole");
			}
		}
			break;
		case (sbyte)EMLServer.eLogin_Have:
		case (sbyte)EMLServer.eLogin_ZError:
		case (sbyte)EMLServer.eLogin_Sys:
		case (sbyte)EMLServer.eLogin_Full:
		case (sbyte)EMLServer.eLogin_Vip:
		case (sbyte)EMLServer.eLogin_Name:
		case (sbyte)EMLServer.eLogin_Lvl:
			// All seven error codes close both the create wait and the login wait, whichever of
			// the two is open.
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
			// The message key is built from the raw code; for example, a result of 3 looks up
			// LoginInError_3. eLogin_Lvl is excluded and shows nothing after the waits close.
			if(nResult != (sbyte)EMLServer.eLogin_Lvl)
				IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", nResult)));
			break;
		default:
			IcLog.LogError(string.Format("Unhandled l2c_login_server cmd = {0}", nResult));
			break;
		}
		return true;
	}

	/// <summary>
	/// Handles the scene-server login result. eLogin_InOk reads the main role's initial data and
	/// enters play, taking either a first-entry path or a reconnect path depending on m_bReconnect.
	/// eLogin_OldMap_New decides whether servants must be replaced and marks the session as
	/// reconnected. eLogin_ReplaceServer forces servant replacement and refreshes two panels.
	/// </summary>
	public static bool net_r2c_login_ret(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		sbyte nResult = pPacket.ReadSByte();
		switch(nResult)
		{
			case (sbyte)EMRLoginRet.eLogin_InOk:
				{
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
					IcMessageBox.CloseMessageBox();

					// The flag is read as a short. A non-zero value sends a first login to map
					// server 2001; zero sends it to the map stored on the main role.
					int nIsOurServer = pPacket.ReadShort();		//是否是官方服务器
					// The read order is fixed: server flag, main role data, then create-role time.
					// A failed ReadMainRoleInitInfo is only logged, and play entry continues with
					// whatever was read.
					bool bIsSuccess = CGameWorld.MainRole().ReadMainRoleInitInfo(pPacket);
					int nCreateRoleTime = pPacket.ReadInt();
					CGameWorld.GetApp().SetCreateRoleTime(nCreateRoleTime);

					if (!bIsSuccess)
					{
						IcLog.LogError(string.Format("LOGIN_IN_OK, ReadInitInfo failed"));
					}
					// Both branches set the next status to play and notify MapNet. Only a first
					// login also changes map, gathers user data and sends the Login and
					// RegistDeviceServer BI messages, so a reconnect leaves the current scene in
					// place.
					if(CGameWorld.GetApp().m_bReconnect)
					{
						CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusPlay;
						CGameWorld.GetApp().MapNet.OnLogin();
					}
					else
					{
						CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusPlay;
						CGameWorld.GetApp().MapNet.OnLogin();
						if (nIsOurServer != 0) //非官服直接进自定义房间
						{
							CGameWorld.GetSceneManager().ChangeToMapServer(2001);
						}
						else
						{
							CGameWorld.GetSceneManager().ChangeToMap(CGameWorld.MainRole().m_iMapId, false);
						}

						//收集主角属性
						CGameWorld.GetApp().GatherUserDataEnterGame();
						CGameWorld.GetScribeManage().sendBiMessage("Login");
						CGameWorld.GetScribeManage().sendBiMessage("RegistDeviceServer");
					}
					// Runs for both first login and reconnect.
					CGameWorld.GetSDKManager().DuanXianReLogin();
				}
				break;
			//-------------------------重连---------------------

			case (sbyte)EMRLoginRet.eLogin_OldMap_New:		//服务器维持老的镜像，创建新镜像
				{
					// Servant replacement is set true here and is cleared only in the reconnect
					// cases below where the client already holds a usable map.
					CGameWorld.GetGameHandler().m_bReplaceServant = true;
					// The new map id is read before the old map id, and both are shorts.
					int nNewMapID = pPacket.ReadShort();
					int nOldMapID = pPacket.ReadShort();

					CBaseMap pCurMap = CGameWorld.GetMap();
					// A non-zero old map id means the server kept the old instance. Reconnecting
					// onto that same map keeps the current servants. Any other situation sends a
					// dungeon-leave request.
					if (nOldMapID != 0)
					{
						if (CGameWorld.GetApp().m_bReconnect && (pCurMap != null) && (pCurMap.m_iId == nOldMapID))
						{
							CGameWorld.GetGameHandler().m_bReplaceServant = false;
						}
						else
						{
							//当前不在副本中，离开副本
							CGameWorld.GetSceneManager().SendDungeonLeave();
						}
					}
					else //否则在用镜像
					{
						// With no old map id, only a reconnect that still has a map loaded is
						// handled. A main city map is cleared in place together with its UI. A map
						// that is neither main city nor Lou reloads nNewMapID. A Lou map is left
						// alone. Servant replacement is turned off in all three cases.
						if ((pCurMap != null) && CGameWorld.GetApp().m_bReconnect)
						{
							CGameWorld.GetGameHandler().m_bReplaceServant = false;
							if (pCurMap.IsMainCityMap())
							{
								pCurMap.ClearMapForReconnect();
								IcCommonUIManager.Instance.ClearUIForReconnect(); //城镇玩法ui在地图未加在前重连会刷不出界面
							}
							else if (!pCurMap.IsLouMap())
							{
								CGameWorld.GetSceneManager().ChangeToMap(nNewMapID, true);
							}
						}
					}
					// Set in every case, so a later eLogin_InOk takes the reconnect branch instead
					// of the first-login one.
					CGameWorld.GetApp().m_bReconnect = true;
				}
				break;
			case (sbyte)EMRLoginRet.eLogin_ReplaceServer:		//服务器更换镜像，创建新镜像
				// Unlike eLogin_OldMap_New, nothing here clears the replacement flag. Each of the
				// two panels is refreshed only if it is present.
				CGameWorld.GetGameHandler().m_bReplaceServant = true;
				if (IcCommonUIManager.Instance.HeroEquipManage != null)
				{
					IcCommonUIManager.Instance.HeroEquipManage.ShowBackItem(0, false);
				}
				if (IcCommonUIManager.Instance.MakeItemManage != null)
				{
					IcCommonUIManager.Instance.MakeItemManage.UpdateMakeItem();
				}
				break;
			case (sbyte)EMRLoginRet.eLogin_Operate_Hint:
					// Pushes a fixed, non-localised text saying the account has been blocked,
					// instead of a language key.
					IcMessageQueue.PushMessage("账号已被封停");
					break;
			default:
				IcLog.LogError(string.Format("Unhandled r2c_login_ret cmd = {0}", nResult));
				break;
		}

		return true;
	}
	
	/// <summary>
	/// Accepts the packet without reading it and returns true for any non-null packet.
	/// </summary>
	public static bool net_r2c_chat(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		return true;
	}
	
	/// <summary>
	/// Updates main-role and servant attributes. The sub-command byte selects the payload: current
	/// values, the saved-attribute array, single servant attributes, stage star records, a
	/// make-panel reply, or servant experience. Sub-commands with no case fall through the switch
	/// without a log and still return true.
	/// </summary>
	public static bool net_r2c_update_attr(short cmdId, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		int cmd = pPacket.ReadSByte();
		switch(cmd)
		{
		case (int)Command_R2C_Attr.eSA_SET_CUR:
			{
				// Five fields are read in a fixed order with different widths: int HP, short
				// vigour, int experience, sbyte blood, short sexy. A width mismatch would shift
				// every following value.
				IcPlayer pPlayer = CGameWorld.MainRole();
				pPlayer.SetAttr((int)eCreatureAttribute.eCA_HpCurrent, pPacket.ReadInt());
				pPlayer.SetAttr((int)eCreatureAttribute.eCA_Vigour, pPacket.ReadShort());
				pPlayer.SetAttr((int)eCreatureAttribute.eCA_Experience, pPacket.ReadInt());
				pPlayer.SetAttr((int)eCreatureAttribute.eCA_Blood, pPacket.ReadSByte());
				pPlayer.SetAttr((int)eCreatureAttribute.eCA_Sexy, pPacket.ReadShort());
			}
			break;
		case (int)Command_R2C_Attr.eSA_SET_SAVEATTR:
			{
				IcPlayer pPlayer = CGameWorld.MainRole();
				// Reads exactly eCSA_Number ints and stores each at its own index, so the server
				// must send that many. For example, an eCSA_Number of 4 fills indices 0 to 3 from
				// four ints.
				for (int i = 0; i < (int)eCreatureSaveAttribute.eCSA_Number; ++i)
				{
					pPlayer.SetSaveAttr(i, pPacket.ReadInt());
				}
			}
			break;
		case (int)Command_R2C_Attr.eSA_SET_FIGHT:
			{
				int servantDataId = pPacket.ReadInt();
				IcRole servant = CGameWorld.MainRole().GetServantByDataId(servantDataId);
				// When the servant is not found, the attribute index and value are not read.
				if (servant != null)
				{
					int iAttr = pPacket.ReadSByte();
					servant.SetAttr(iAttr, pPacket.ReadInt());
					
					// Only general attack and general defence trigger CountAttr; any other index
					// is just stored.
					if (iAttr == (int)eCreatureAttribute.eCA_GeneralAttack ||
						iAttr == (int)eCreatureAttribute.eCA_GeneralDefence)
					{
						// A servant with a hoster and a non-negative help index is detached before
						// the recount and attached again afterwards. The hoster therefore drops
						// what it took from the old values and picks up the recounted ones. A
						// servant without that link is simply recounted.
						if (servant.m_pHoster != null && servant.m_iHelpIndex >= 0)
						{
							servant.m_pHoster.AttachOrDetachServant(false, servant);
							servant.CountAttr();
							servant.m_pHoster.AttachOrDetachServant(true, servant);
						}
						else
						{
							servant.CountAttr();
						}
					}
				}
			}
			break;
		case (int)Command_R2C_Attr.eSA_SET_TMPATTR:
			{
				int dataId = pPacket.ReadInt();
				// Writes into the temporary attribute set through SetTmpAttr. Otherwise the
				// payload matches eSA_SET_HATRED: data id, attribute byte, int value.
				IcRole pRole = CGameWorld.MainRole().GetServantByDataId(dataId);
				if (pRole != null)
				{
					int iAttrIndex = pPacket.ReadSByte();
					pRole.SetTmpAttr(iAttrIndex, pPacket.ReadInt());
				}
			}
			break;
		case (int)Command_R2C_Attr.eSA_SET_HATRED:
			{
				int nDataId = pPacket.ReadInt();
				IcRole pRole = CGameWorld.MainRole().GetServantByDataId(nDataId);
				if (pRole != null)
				{
					int nAttrIndex = pPacket.ReadSByte();
					pRole.SetAttr(nAttrIndex, pPacket.ReadInt());
				}
			}
			break;
		// Replaces the whole star record list. ClearGuanInfo runs first, then a short count is
		// read, followed by that many triples of short id, sbyte star level and sbyte index.
		// CleckChapterBox runs once at the end. A count of 0 leaves the list empty.
		case 66:
			{
				int guanGuanKaId = 0;
				int guanGuanKaxingLv = 0;
				int guanGuanKaDataId = 0;
				int guanGuanKaNum = pPacket.ReadShort();
				IcPlayer pPlayer = CGameWorld.MainRole();
				pPlayer.ClearGuanInfo();
				for (int i = 0; i < guanGuanKaNum; i++)
				{
					guanGuanKaId = pPacket.ReadShort();
					guanGuanKaxingLv = pPacket.ReadSByte();
					guanGuanKaDataId = pPacket.ReadSByte();
					pPlayer.AddGuanKaStar(guanGuanKaId, guanGuanKaxingLv, guanGuanKaDataId);
				}
				pPlayer.CleckChapterBox();
				break;
			}
		case 67:
			{
				// Adds a single star record using the same triple layout as the list case, without
				// clearing the others, and then rechecks the chapter boxes.
				int guankaId = pPacket.ReadShort();
				int starLv = pPacket.ReadSByte();
				int guanKaIndex = pPacket.ReadSByte();
				CGameWorld.MainRole().AddGuanKaStar(guankaId, starLv, guanKaIndex);
				CGameWorld.MainRole().CleckChapterBox();
				break;
			}
		case 68:
			{
				// The make panel reads the rest of the packet itself. If the panel is absent, the
				// payload stays unread.
				if (null != IcCommonUIManager.Instance.MakePanelManage)
				{
					IcCommonUIManager.Instance.MakePanelManage.ReturnAdvance(pPacket);
				}
			}
			break;
		case 43:
			{
				// Unlike eSA_SET_FIGHT, all three fields are read before the servant lookup, so a
				// missing servant still consumes the payload.
				int dataId = pPacket.ReadInt();
				int attrIndex = pPacket.ReadSByte();
				int attrValue = pPacket.ReadInt();
				IcRole servant = CGameWorld.MainRole().GetServantByDataId(dataId);
				if (servant != null)
				{
					servant.SetAttr(attrIndex, attrValue);
				}
			}
			break;
		case 35:
			{
				// Reads the data id, the new total experience and the amount gained. The total
				// goes into the servant's experience attribute, and the gain is shown with the
				// servant's name.
				int dataId = pPacket.ReadInt();
				int exprience = pPacket.ReadInt();
				int addexp = pPacket.ReadInt();
				IcRole servant = CGameWorld.MainRole().GetServantByDataId(dataId);
				if (servant != null)
				{
					servant.SetAttr((int)eCreatureAttribute.eCA_Experience, exprience);
					IcCommonUIManager.Instance.ShowExpAdd(addexp, servant.GetName());
				}
			}
			
			break;
		}
		return true;
	}
	
	/// <summary>
	/// Updates item containers. A container-type byte comes first, and debris skips everything else
	/// by going to the debris manager. For any other type, a command byte selects one of these:
	/// clear or capacity updates, a servant-equipment or container refresh, strengthening results,
	/// polishing and engraving replies for the make panel, stack-count changes, or use-item
	/// feedback.
	/// </summary>
	public static bool net_r2c_update_item(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		int nEquipType = pPacket.ReadSByte();
		if (nEquipType == (int)EItemContainer.eIC_DEBRIS)
		{
			// The debris manager's return value becomes this handler's result, and no command byte
			// is read.
			return CGameWorld.GetDebrisManage().ReceAllDebris(pPacket);
		}
		int cmd = pPacket.ReadSByte();
		switch(cmd)
		{
		// Clear and capacity updates are parsed by the container itself. A false from ReadUpdate
		// makes the whole handler return false.
		case (int)Command.EIU_SendClear:
		case (int)Command.EIU_SendCapacity:
			{
				CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)nEquipType);
				if (pContainer != null)
				{
					if (false == pContainer.ReadUpdate(cmd, pPacket))
						return false;
				}
			}
			break;
		case 18:
			{
				int servantDataID = pPacket.ReadInt();
				// A positive servant data id means the item sits in that servant's equipment. The
				// item is detached, its data is cleared and read again from the packet, and then
				// it is attached again, so the servant rebuilds its item-based state from the new
				// data. Zero or a negative id sends the update to the container for the type byte
				// instead.
				if (servantDataID > 0)
				{
					IcRole pServant = CGameWorld.MainRole().GetServantByDataId(servantDataID);
					if (pServant != null)
					{
						int nID = pPacket.ReadInt();
						CIsObject pObj = pServant.GetEquipBox().FindPetItemById(nID);
						if (pObj != null)
						{
							pServant.PetDetachItem(pObj);
							pObj.QueryData().Clear();
							pObj.ReadDataInfo(pPacket, 0);
							pServant.PetAttachItem(pObj);
						}
					}
				}
				else
				{
					CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)nEquipType);
					if (pContainer != null)
					{
						if (false == pContainer.ReadUpdate(cmd, pPacket))
							return false;
					}
				}
			}
			break;
		case 4:	//强化
			{
				int id = pPacket.ReadInt();
				int servantDataID = pPacket.ReadInt();
				sbyte result = pPacket.ReadSByte();
				// Results below OPERATE_SUCCESSFUL are failures and only show a message; the item
				// id and servant id have already been read.
				if (result < (sbyte)ECrackResultReturn.OPERATE_SUCCESSFUL)
				{
					IcMessageQueue.PushMessage(Language.Get("TextStrengthItemFail"));
				}
				else
				{
					CIsObject pObj = null;
					IcRole pServant = null;
					// A servant id below 1 means the item is in the main role's backpack.
					// Otherwise it is looked up in that servant's equipment box.
					if (servantDataID < 1)
					{
						pObj = CGameWorld.MainRole().GetBackPack().QueryItemId(id, false);
					}
					else
					{
						pServant = CGameWorld.MainRole().GetServantByDataId(servantDataID);
						if (pServant != null)
						{
							pObj = pServant.GetEquipBox().FindPetItemById(id);
						}
					}
					pObj.QianghuaItem(result, pServant);
					if (null != IcCommonUIManager.Instance.MakePanelManage)
					{
						IcCommonUIManager.Instance.MakePanelManage.UpdateStrength(pObj, result);
					}
					// The achievement byte follows only a successful result. A positive value
					// pushes a message formatted with the strengthen result and that value.
					sbyte nAchievementResult = pPacket.ReadSByte();
					if (nAchievementResult > 0)
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("FormatStrengthRet"), result, nAchievementResult));
					}
				}
			}
			break;
		case 26:
			{
				if (null != IcCommonUIManager.Instance.MakePanelManage)
				{
					IcCommonUIManager.Instance.MakePanelManage.UpdatePolished(pPacket);
				}
			}
			break;
		case 32:
			{
				if (null != IcCommonUIManager.Instance.MakePanelManage)
				{
					IcCommonUIManager.Instance.MakePanelManage.UpdateMingKe(pPacket);
				}
			}
			break;
		case 6:		//添加物品数量
			{
				CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)nEquipType);
				if (pContainer != null)
				{
					int id = pPacket.ReadInt();
					CIsObject pObj = pContainer.QueryItemId(id);
					short nNum = pPacket.ReadShort();
				}
			}
			break;
		case 22:		//移除物品数量
			{
				CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)nEquipType);
				if (pContainer != null)
				{
					int id = pPacket.ReadInt();
					CIsObject pObj = pContainer.QueryItemId(id);
					// Attribute 0 of the item data holds the stack count. If the item is not
					// found, the new count is not read.
					if(pObj != null && pObj.QueryData() != null)
					{
						int oldnum = pObj.QueryData().GetAttr(0);
						int num = pPacket.ReadShort();
						// The new count replaces the old one and the difference is shown. For
						// example, going from 5 to 3 shows -2 and, because the count fell, sends a
						// UseItem BI message. A rise shows a positive change and sends nothing.
						pObj.QueryData().SetAttr(0, num);
						IcCommonUIManager.Instance.ShowItemNumChange(pObj, num - oldnum);

						if (num < oldnum)
						{
							CGameWorld.GetScribeManage().sendBiMessage("UseItem");
						}

						if (null != IcCommonUIManager.Instance.HeroEquipManage)
						{
							IcCommonUIManager.Instance.HeroEquipManage.RefreshItemBackNum(pObj);
						}
					}
				}
			}
			break;
		case 23:
			{
				// Closes the use-item wait first, then reads the item id and count as shorts and
				// looks the item up in the item manager. An unknown id ends the case quietly.
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
				int itemID = pPacket.ReadShort();
				int itemNum = pPacket.ReadShort();
				CIsItem item = CGameWorld.GetItemManager().Search(itemID);
				if (item != null)
				{
					if (null != IcCommonUIManager.Instance.HeroEquipManage)
					{
						IcCommonUIManager.Instance.HeroEquipManage.RefreshItemBackNum(null);
					}

                    // single is the total granted: the item's m_iVNum0 multiplied by the count
                    // used. For example, 20 per item used 3 times gives 60, which is formatted
                    // into the message for that item type.
                    int single = item.m_iVNum0 * itemNum;
                    string name = string.Empty;
                    switch (item.m_eType)
                    {
                        // Experience items refresh the special-item-use panel instead of
                        // formatting an amount. Item types with no case make the whole handler
                        // return false.
                        case EIsType.EIS_USE_EXP:
                            {
                                if (null != IcCommonUIManager.Instance.GetComponentInChildren<IcSpecialItemUseUI>())
                                {
                                    IcCommonUIManager.Instance.GetComponentInChildren<IcSpecialItemUseUI>().UpdateServantExp();
                                }
                            }
                            break;
                        case EIsType.EIS_USE_TILI:
                                name = string.Format(Language.Get("AddTiLi"), single);
                            break;
                        case EIsType.EIS_USE_VIP_MONEY:
                                name = string.Format(Language.Get("AddVipMoney"), single);
                            break;
                        case EIsType.EIS_USE_SKILL_POINT:
                                name = string.Format(Language.Get("AddSkillPoint"), single);
                            break;
                        case EIsType.EIS_USE_GUILD_GONGXIAN:
                                name = string.Format(Language.Get("AddGuildGongXian"), single);
                            break;
                        case EIsType.EIS_USE_SHENGWANG:
                                name = string.Format(Language.Get("AddShengWang"), single);
                            break;
                        case EIsType.EIS_USE_NAILI:
                                name = string.Format(Language.Get("AddNaiLi"), single);
                            break;
                        case EIsType.EIS_USE_RONGYU:
                                name = string.Format(Language.Get("AddRongYu"), single);
                            break;
                        case EIsType.EIS_USE_FENGMOSHI:
                                name = string.Format(Language.Get("AddFengMoShi"), single);
                            break;
                        default:
                            return false;
                    }
					IcMessageQueue.PushMessage(name);
				}
			}
			break;
		default:
			IcLog.LogError(string.Format("Unhandled r2c_update_item cmd = {0}", cmd));
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Handles task list updates. The options are a full reload that clears and then reads masks,
	/// tasks and daily tasks; daily count updates; daily task additions with an error path; a daily
	/// reset; and online gift timing. Codes 40 and 42 are accepted without reading anything.
	/// </summary>
	public static bool net_r2c_update_task(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;

		int nResult = pPacket.ReadSByte();
		switch (nResult)
		{
			case 41:
			{
				short nTaskRefresh = pPacket.ReadShort();
			}
			break;

			case 40:
			case 42:
				break;

			case (int)Command.EUT_OK:
			{
				//初始化全部任务
				CGameWorld.GetTaskManager().ClearAllTask();
				// The three reads must stay in this order, because each one consumes its own
				// section of the same packet, right after ClearAllTask empties the list.
				CGameWorld.GetTaskManager().ReadTaskMask(pPacket);
				CGameWorld.GetTaskManager().UpdateTaskFromServer(pPacket);
				CGameWorld.GetTaskManager().ReadDailyTask(pPacket);
			}
			break;

			case (int)Command.ETU_TASK_TIMES:
			{
				//更新日常任务次数
				short nMask = pPacket.ReadShort();
				CGameWorld.GetTaskManager().UpdateTaskNum(nMask);
			}
			break;

			case (int)Command.ERTU_ADD_DAILYTASK:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpdateDailyTask);
				// Any result other than eToClientMsg_OK shows the matching client message, and no
				// daily task data is read.
				EToClientMsg nRetId = (EToClientMsg)pPacket.ReadSByte();
				if (nRetId != EToClientMsg.eToClientMsg_OK)
				{
					Language.ShowToClientMsg(nRetId);
				}
				else
				{
					CGameWorld.GetTaskManager().ReadDailyTask(pPacket);
				}
			}
			break;

			case (int)Command.ERTU_RESET_DAILYTASK:
			{
				CGameWorld.GetTaskManager().ResetDailyTask();
			}
			break;

			case (int)Command.ERTU_REFRESH_LINE_GIFT:
			{
				// Both online gift values are static fields that net_r2c_even also rewrites when
				// an online award is claimed.
				IcOpActivityData.onlineGiftGetTime = pPacket.ReadInt();
				IcOpActivityData.onlineGiftIndex = pPacket.ReadSByte();
			}
			break;

			default:
				IcLog.LogError(string.Format("Unhandled r2c_update_task cmd = {0}", nResult));
				break;
		}

		return true;
	}

	/// <summary>
	/// Handles only the three purchase-check codes. Each closes the SDK pay wait and passes the
	/// rest of the packet to AndroidSDKHandle. Other codes are ignored without a log, and the
	/// handler still returns true.
	/// </summary>
	public static bool net_r2c_city_even(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		sbyte nResult = pPacket.ReadSByte();
		switch (nResult)
		{
		    case (sbyte)Command.eERSE_CHECK_PURCHASE_DATA_IOS_91:	
			case (sbyte)Command.eERSE_CHECK_PURCHASE_DATA:			//安卓联运支付校验
			case (sbyte)Command.eERSE_CHECK_PURCHASE_DATA_UC:		//安卓联运支付校验
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
				AndroidSDKHandle.purchaseCheckResult(pPacket);
				break;
		}
		
		return true;
	}

	/// <summary>
	/// Dispatches general events keyed by a signed sub-command byte; negative values are also used.
	/// Many cases hand the packet to a manager or panel. The rest read small payloads for login
	/// completion, server time tracking, rank titles, server messages, shop and activity rewards,
	/// red envelopes and renaming. Unknown codes are logged.
	/// </summary>
	public static bool net_r2c_even(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;

		sbyte nResult = pPacket.ReadSByte();
		switch (nResult)
		{
		case (sbyte)Command.ERE_TEAM_FIGHT_END:
			CGameWorld.GetSceneManager().TeamFightEnd(pPacket);
			break;
		case (sbyte)Command.ERE_INFO_START:
			CGameWorld.GetLookPlayerData().LoadData(pPacket);
			break;
		case (sbyte)Command.ERE_UPD_LINE_HP:
			CGameWorld.MainRole().UpLineHp(pPacket);
			break;
		case 71:
			CGameWorld.MainRole().ReturnBuyGold(pPacket);
			break;
		case (sbyte)Command.ERE_INIT_END:
			// Marks the whole login as complete and enables the city UI, the city handle UI and
			// the new-guide UI, each only if it exists. Nothing more is read from the packet.
			CGameWorld.GetApp().LoginAllOk = true;
		
			if(IcCommonUIManager.Instance.GetCityUIManager() != null)
			{
				IcCommonUIManager.Instance.GetCityUIManager().OnCityUiEnable();
			}
			//实例化CityHandleUI场景UI
			if(IcCommonUIManager.Instance.CityHandUIManage != null)
			{
				IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
				IcCommonUIManager.Instance.CityHandUIManage.SetStrengthTip();
			}
			if(IcNewGuideManagerUI.Instance != null)
			{
				IcNewGuideManagerUI.Instance.gameObject.SetActive(true);
				IcNewGuideManagerUI.Instance.SetGuildId();
			}

			// UI data takes the role's current level at this point and clears the level-up flag.
			CGameWorld.GetUIDataManager().CurrentLvl = CGameWorld.MainRole().GetLevel();
			CGameWorld.GetUIDataManager().BLvlUp = false;

			// The shop popup check runs only while m_bshopReconnect is false. Setting the flag
			// true right after stops later ERE_INIT_END events from repeating it.
			if (!CGameWorld.GetApp().m_bshopReconnect)
			{
				//检查商店弹出
				CGameWorld.GetUIManager().SetShowShop();
			}
			CGameWorld.GetApp().m_bshopReconnect = true;

			if(null != CGameWorld.MainRole())
			{
				int userLv = CGameWorld.MainRole().GetLevel();
			}

			CGameWorld.GetApp().GatherUserDataEnterGame();
			break;
		case 49:
			{//获取服务器时间
				// Stores the server time, then compares calendar dates. Both times are formatted
				// as yyyy-MM-dd and parsed back, which drops the time of day, so the difference
				// counts whole days. Within the first 7 days, a tracking event numbered 6 plus the
				// day count is sent. For example, 2 days after role creation sends event 8, and
				// the creation day sends event 6.
				CGameWorld.GetApp().serverTime = pPacket.ReadInt();
				DateTime nowServerTime = Convert.ToDateTime(CGameWorld.GetApp().GetServerTime().ToString("yyyy-MM-dd"));
				DateTime createServerTime = Convert.ToDateTime(CGameWorld.GetApp().createRoleTime.ToString("yyyy-MM-dd"));
				TimeSpan ts = nowServerTime - createServerTime;
				int day = ts.Days;
				if (ts.TotalDays <= 7)
					CGameWorld.GetSDKManager().DoTrackEvent((SDKManager.TrackEvent)(int)(6 + ts.TotalDays));
			}
			break;
		case 77:
			CGameWorld.MainRole().ReadValue(pPacket);
			break;
		case 78:
			CGameWorld.MainRole().ReadClearValue(pPacket);
			break;
		case 73:
			CGameWorld.MainRole().ClearAllServantDayState();
			break;
		case 86:
			CGameWorld.MainRole().UpdateValue(pPacket);
			break;
		case 88:
			CGameWorld.MainRole().UpdateSaveAttr(pPacket);
			break;
		case 87:
			CGameWorld.MainRole().UpdateDownTime(pPacket);
			break;
		case 97:
			if (IcCommonUIManager.Instance.LotteryUIManage)
			{
				IcCommonUIManager.Instance.LotteryUIManage.ReadRandJiang(pPacket);
			}
			break;
		case 113:
			if (IcCommonUIManager.Instance.LotteryUIManage)
			{
				IcCommonUIManager.Instance.LotteryUIManage.ReadRandItem(pPacket);
			}
			break;
		case (sbyte)Command.ERE_TAKEGIFT:
			CGameWorld.GetMailDataManage().ReceGetLiPin(pPacket);	
			break;
		case 85:
			// The rank byte is read only when the role id is positive and the role exists. When
			// that role is the current fight role, the main role gets the same value.
			int nFightRoleDataId = pPacket.ReadInt();
			if( nFightRoleDataId > 0 )
			{
				IcRole fightRole = CGameWorld.GetRoleManager().GetRole(nFightRoleDataId);
				if(fightRole != null)
				{
					sbyte junXian = pPacket.ReadSByte();
					fightRole.SetJunXian(junXian);
					if(fightRole == CGameWorld.FightRole())
					{
						CGameWorld.MainRole().SetJunXian(junXian);
					}
				}
			}
			break;

		case 111:
			// The message text is read, then the style byte. An empty text ends the case.
			// Otherwise the text is resolved through Language.GetServerMsg and then routed by
			// style: 0 to a message box, 1 to the message queue, 2 to chat, 3 to the billboard
			// plus a system chat line. Other styles show nothing.
			string nMessageInfo = pPacket.ReadString();
			sbyte nStyle = pPacket.ReadSByte();
			if (string.IsNullOrEmpty(nMessageInfo))
			{
				break;
			}
			nMessageInfo = Language.GetServerMsg(nMessageInfo);
			if (nStyle == 0)
			{
				IcMessageBox.PushMessage(nMessageInfo);
			}
			else if (nStyle == 1)
			{
				IcMessageQueue.PushMessage(nMessageInfo);
			}
			else if (nStyle == 2)
			{
				IcChatUIData.PushMessage(nMessageInfo, string.Empty);
			}
			else if (nStyle == 3)
			{
				IcBillboard.PushMessage(nMessageInfo, IcBillboard.Priority.System, 1);
				CGameWorld.GetUIManager().GetChatUIData().SendSystem(nMessageInfo);
			}
			break;
		case 112:
			// Only a value of 0 opens the resurrection panel.
			short nsel = pPacket.ReadShort();
			if (nsel == 0)
			{
				IcCommonUIManager.Instance.ShowResurrePanel();
			}
			break;
		case (sbyte)Command.ERE_PLUNDER_ERR:
			// Closes the plunder fight wait and shows the state byte as a client message, with no
			// further reads.
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoFight);
			sbyte plunderState = pPacket.ReadSByte();
			Language.ShowToClientMsg((EToClientMsg)plunderState);
			break;
		case (sbyte)Command.ERE_PLUNDER_AWARD:
			CGameWorld.GetArenaDataManage().ReadPlunderAward(pPacket);
			break;
		case (sbyte)Command.ERE_JIFENSHOP_EXCHANGE_UPDATE:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
			if (null != IcCommonUIManager.Instance.LotteryUIManage)
			{
				IcCommonUIManager.Instance.LotteryUIManage.UpdateDuiHuan(true);
			}
			break;
		case (sbyte)Command.ERE_UPDATE_QIYUAN:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
			if(null != IcCommonUIManager.Instance.ActivityManage)
			{
				IcCommonUIManager.Instance.ActivityManage.ReadQiYuan(pPacket);
			}
			break;
		case (sbyte)Command.ERE_BLACKMARKET_INFO:
			CGameWorld.GetYZShopDataManage().ReadUpdateYZShop(pPacket);
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookHeiShi);
			break;

		case (sbyte)Command.ERE_BLACKMARKET_FLUSH:
		{
			// Read as an unsigned byte. Any non-zero value shows the refresh error.
			int flushResult = pPacket.ReadByte();
			if (flushResult != 0)
			{
				IcMessageQueue.PushMessage(Language.Get("TextRefreshError"));
			}
		}
			break;

		case (sbyte)Command.ERE_BLACKMARKET_BUY:
			CGameWorld.GetYZShopDataManage().ReadBuySuccess(pPacket);
			break;
        
		case (int)Command.ERE_GET_ONLINE_AWARD:
		{
			// Only a result of 1 carries more data. The current gift index is saved before the
			// static time and index are overwritten, because the panel update and the award shown
			// both refer to the gift just claimed, not the next one.
			sbyte nAwardResult = pPacket.ReadSByte();
			if (nAwardResult == 1)
			{
                int curIndex = IcOpActivityData.onlineGiftIndex;

				IcOpActivityData.onlineGiftGetTime = pPacket.ReadInt();
				IcOpActivityData.onlineGiftIndex = pPacket.ReadSByte();


				// The wait closes only on success; a failed claim leaves it to other handling.
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeOnlineGift);

				if (IcCommonUIManager.Instance.OnLineGiftManager != null)
				{
					IcCommonUIManager.Instance.OnLineGiftManager.updateView();
				}

				IcOpActivityManager opManager = IcCommonUIManager.Instance.OpActivityManage;
				if (opManager != null)
				{
					opManager.UpdateOnlineGift(curIndex);
                    
					stOnlineGift onlineGift = CGameWorld.GetItemManager().GetOnlineGift(curIndex);
					if (onlineGift != null)
					{
                        IcGetAward award = IcGetAward.CreateInstance();
                        if (award != null)
                        {
                            // Exactly three award slots are filled from the gift's id and count
                            // arrays, so both arrays must hold at least three entries.
                            for (int i = 0; i < 3; ++i)
                            {
                                award.SetAward(i, onlineGift.iAwardId[i], onlineGift.iAwardNum[i]);
                            }
                        
                            award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
					}
				}
			}
			break;
		}

		// Follows the same pattern as the online award. On result 1, a sub-step byte selects the
		// claimed tier, the panel updates, the wait closes, and three slots of that tier's awards
		// are animated. The wait closes only when the activity panel exists.
		case (int)Command.ERE_GET_DAYCONSUME_AWARD:
		{
			sbyte nAwardResult = pPacket.ReadSByte();
			if (nAwardResult == 1)
			{
				int nAwardSubStep = pPacket.ReadSByte();
				IcOpActivityManager opManager = IcCommonUIManager.Instance.OpActivityManage;
				if (opManager != null)
				{
					opManager.UpdateDailyConsumeAward(nAwardSubStep);
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyConsume);
					stConsumeAwardData awardData = CGameWorld.GetItemManager().GetDayConsumeData(nAwardSubStep);
					if (awardData != null)
					{
                        IcGetAward award = IcGetAward.CreateInstance();
                        if (award != null)
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                award.SetAward(i, awardData.iAwardId[i], awardData.iAwardNum[i]);
                            }
                        
                            award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
					}
				}
			}
			break;
		}

		case (int)Command.ERE_GET_DEVELOPMENT_AWARD:
		{
			sbyte nAwardResult = pPacket.ReadSByte();
			if (nAwardResult == 1)
			{
				int nAwardSubStep = pPacket.ReadSByte();
				IcOpActivityManager opManager = IcCommonUIManager.Instance.OpActivityManage;
				if (opManager != null)
				{
					opManager.UpdateGrowthPlanAward(nAwardSubStep);
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGrowthPlanAward);
					stConsumeAwardData awardData = CGameWorld.GetItemManager().GetGrowthPlanData(nAwardSubStep);
					if (awardData != null)
					{
                        IcGetAward award = IcGetAward.CreateInstance();
                        if (award != null)
                        {
                            // This loop runs once. Slot 0 gets awardData.iAwardNum[0] as its first
                            // argument and iNeedConsumeVipMoney as its count, which is a different
                            // layout from the other award cases.
                            for (int i = 0; i < 1; ++i)
                            {
                                award.SetAward(i, awardData.iAwardNum[i], awardData.iNeedConsumeVipMoney);
                            }
                        
                            award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
					}
				}
			}
			break;
		}

		case (int)Command.ERE_GET_7DAYSCONSUME_AWARD:
		{
			sbyte nAwardResult = pPacket.ReadSByte();
			if (nAwardResult == 1)
			{
				int nAwardSubStep = pPacket.ReadSByte();
				// Uses the seven-day panel and its own data table instead of the operations panel.
				// Otherwise it matches the daily consume case, including the wait closing only
				// when the panel exists.
				IcQiRiActivityPanel opManager = IcCommonUIManager.Instance.QiRiActivityManage;
				if (opManager != null)
				{
                    opManager.UpdateConsumeAward(nAwardSubStep);
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitType7DayConsume);
					stConsumeAwardData awardData = CGameWorld.GetItemManager().Get7DayConsumeData(nAwardSubStep);
					if (awardData != null)
					{
	                    IcGetAward award = IcGetAward.CreateInstance();
                        if (award != null)
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                award.SetAward(i, awardData.iAwardId[i], awardData.iAwardNum[i]);
                            }
                        
                            award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
					}
				}
			}
			break;
		}

		case (int)Command.ERE_GET_DAILY_CHARGES_AWARD:
		{
			sbyte nAwardResult = pPacket.ReadSByte();
			if (nAwardResult == 1)
			{
				int nAwardSubStep = pPacket.ReadSByte();
				IcOpActivityManager opManager = IcCommonUIManager.Instance.OpActivityManage;
				if (opManager != null)
				{
					// Same flow as the daily consume case, using the daily charge tier table and
					// its wait type.
					opManager.UpdateDailyChargeAward(nAwardSubStep);
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyCharge);
					stConsumeAwardData awardData = CGameWorld.GetItemManager().GetDailyChargeData(nAwardSubStep);
					if (awardData != null)
					{
                        IcGetAward award = IcGetAward.CreateInstance();
                        if (award != null)
                        {
                            for (int i = 0; i < 3; ++i)
                            {
                                award.SetAward(i, awardData.iAwardId[i], awardData.iAwardNum[i]);
                            }
                        
                            award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
					}
				}
			}
			break;
		}

		case -53:
			break;
		case (int)Command.ERE_TURNTABLE_SIGN:
		{
			// Closes the wheel wait before the panel check, so the wait clears even if the panel
			// is gone. The panel then parses the result itself.
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeFortuneWheel);
			IcOpActivityManager opManager = IcCommonUIManager.Instance.OpActivityManage;
			if (opManager != null)
			{
				opManager.OnReceivePlayFortuneResult(pPacket);
			}
			break;
		}

		case -1:
			{
				// The result byte is read, and the same invited message is shown whatever its
				// value.
				int nInviteResult = pPacket.ReadSByte();
				IcMessageQueue.PushMessage(Language.Get("TextOneHasInvited"));
			}
			break;
		case -24:
			// Both promotion exchange cases read a result byte and then a return byte. Only a
			// result of 1 updates the system config panel: -24 feeds the B setter, -2 feeds the A
			// setter.
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
			int nExchangeResultB = pPacket.ReadSByte();
			int nExchangeRet = pPacket.ReadSByte();
			if (nExchangeResultB == 1)
			{
				if (IcCommonUIManager.Instance.SystemConfigUIManage != null)
				{
					IcCommonUIManager.Instance.SystemConfigUIManage.SetInviteAwardB(nExchangeRet);
				}
			}
			break;
		case -2:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
			int nExchangeResultA = pPacket.ReadSByte();
			int nExchangeRetA = pPacket.ReadSByte();
			if (nExchangeResultA == 1)
			{
				if (IcCommonUIManager.Instance.SystemConfigUIManage != null)
				{
					IcCommonUIManager.Instance.SystemConfigUIManage.SetInviteAwardA(nExchangeRetA);
				}
			}
			break;
		case -27:
			break;
		case (int)Command.ERE_UPDATE_OWNER_REDPACKE:
			if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
			{
				IcCommonUIManager.Instance.RedEnvelopePanelmanage.ReceiveHongBao(pPacket);
			}
			break;
		case (int)Command.ERE_RED_PACKET_AWARD_MONEY:
		{
			string nRoleName = pPacket.ReadString();
			// The amount arrives as an integer in hundredths and is shown with two decimals; for
			// example, 1250 becomes 12.50.
			int nRedAwardMoney = pPacket.ReadInt();
            string huodegongxijiang = string.Format(Language.Get("FormatCongratulateAwardMoney"),
                nRoleName, (nRedAwardMoney / 100f).ToString("f2"));
			IcBillboard.PushMessage(huodegongxijiang, IcBillboard.Priority.System, 2);
		}
			break;
		case (int)Command.ERE_RED_PACKET_INFO:
		{
            // 刷新红福利剩余数
            int fullRedEnvelopeCount = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability);
            int activeRedEnvelopeCount = pPacket.ReadInt();
            CGameWorld.GetUIDataManager().RedEnvelopeLeftNum = activeRedEnvelopeCount * fullRedEnvelopeCount;

            // 刷新土豪内容
            int nTotalCount = pPacket.ReadInt();
			// The total count read just before is forwarded to the panel together with the active
			// count, but only if the panel is present.
			if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
			{
				IcCommonUIManager.Instance.RedEnvelopePanelmanage.SetMoneyInfo(activeRedEnvelopeCount, nTotalCount);
			}
		}

			break;
		case (int)Command.ERE_RED_PACKET_CASH_SUCCESS:
		{
			// All three fields are read before branching. An empty order id means failure, and the
			// second string is pushed as the message text. Otherwise the panel gets the order id
			// and the amount.
			string order_id = pPacket.ReadString();
			string Packet = pPacket.ReadString();
			int amount = pPacket.ReadInt();
			if (string.IsNullOrEmpty(order_id))
				{
				IcMessageQueue.PushMessage(Packet);
			}
			else
			{
				if (null != IcCommonUIManager.Instance.RedEnvelopePanelmanage)
				{
					IcCommonUIManager.Instance.RedEnvelopePanelmanage.TiXianSuccess(order_id, amount);
				}
			}
		}
			break;
		case -50:
			{
				// The new name string is present only when the result is 1, so it is read inside
				// that branch.
				int nChangeNameResult = pPacket.ReadSByte();
				if (nChangeNameResult == 1)
				{
					IcMessageQueue.PushMessage(Language.Get("TextChangeNameSucess"));
					string strNewName = pPacket.ReadString();
					CGameWorld.MainRole().SetName(strNewName);
				}
				else
				{
					IcMessageQueue.PushMessage(Language.Get("TextChangeNameFail"));
				}
			}
			break;
		default:
			IcLog.LogError(string.Format("Unhandled r2c_even cmd = {0}", nResult));
			break;
		}
		return true;
	}
	
	/// <summary>
	/// Handles VIP currency, servant VIP level and charge results. Codes with no case are ignored
	/// without a log.
	/// </summary>
	public static bool net_r2c_vip(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null) return false;
		
		sbyte nResult = pPacket.ReadSByte();
		
		switch (nResult)
		{
		case (int)Command.ARV_UPDATE:
			{
				int nOldVipMoney = CGameWorld.MainRole().GetVipMoney();
				int nVipMoney = pPacket.ReadInt();
				int nIsFirst = pPacket.ReadInt();
				CGameWorld.MainRole().SetVipMoney(nVipMoney);
				CGameWorld.MainRole().SetFirstState(nIsFirst);
				// A gain message appears only when the old balance was positive and has increased.
				// For example, 100 to 150 shows a gain of 50, while an update from 0 to 150 shows
				// nothing.
				if (nOldVipMoney < nVipMoney && nOldVipMoney >0)
				{
					IcMessageQueue.PushMessage(string.Format(Language.Get ("AddVipMoney"), nVipMoney - nOldVipMoney));
				}
				if (IcCommonUIManager.Instance.HeroEquipManage)
				{
					IcCommonUIManager.Instance.HeroEquipManage.UpdateMoney();
				}
			}
			break;
		case (int)Command.ARV_UPDATESERVANT:
			{
				int nId = pPacket.ReadInt();
				sbyte nVipLvl = pPacket.ReadSByte();
				IcRole servant = CGameWorld.MainRole().GetServantByDataId (nId);
				// The id is first looked up among the main role's servants, then among all roles.
				// The main role's own VIP level is set only when the id matched one of its
				// servants.
				if (servant == null)
				{
					servant = CGameWorld.GetRoleManager().GetRole (nId);
				}
				else
				{
					CGameWorld.MainRole().m_iVipLvl = nVipLvl;
				}
				if (servant != null)
				{
					servant.m_iVipLvl = nVipLvl;
					servant.UpdateTitle();
					servant.SetVipEffect(nVipLvl);
				}
			}
			break;
		//充值返回消息
		case (int)Command.ARVM_CHARGE_RETURN:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
			//返回苹果正确订单返回状态 查询后续钻石发放
			int getStatus = pPacket.ReadSByte();
			string mOrdrId = pPacket.ReadString();
			// Status 0 and status 2 both remove the stored pending order. Any other status logs
			// the failure text and keeps the order.
			if (getStatus == 0)
			{
				IcLog.LogError(Language.Get("Text_FuWuQiIsSuccess"));
				IOSIAPCallback.RemoveOrder();
			} else if (getStatus == 2) {
				//已经存在的订单号
				IcLog.LogError(Language.Get("Text_GaiDingDanIsAlreadyChongZhi"));
				IOSIAPCallback.RemoveOrder();
			}
			else 
			{
				IcLog.LogError(Language.Get("Text_FuWuQiChongZhiIsFail"));
			}
			break;
		}
		return true;
	}
	
	/// <summary>
	/// Handles per-task replies. Every packet carries a result byte and a short task id before any
	/// case-specific data, so both are read up front.
	/// </summary>
	public static bool net_r2c_task(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		sbyte nResult = pPacket.ReadSByte();
		short nTaskId = pPacket.ReadShort();
		string strFailMsg = string.Empty;

		switch (nResult)
		{
			case (int)Command.ART_TASK_ERROR_PACKFULL:
			{
				CGameWorld.GetTaskManager().CloseWait();
				strFailMsg = Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag);
				IcMessageBox.ShowMessage(strFailMsg);
                CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskOtherState();
			}
			break;

			case (int)Command.ART_TASK_NEW:
			{
				CGameWorld.GetTaskManager().CloseWait();
				IcNewGuideManagerUI.Instance.HandleGuild();
				// A task is started only when its id lies between 1 and 1024 and StartTask
				// succeeds. The NPC take state and the StartTask BI message follow only then.
				if (nTaskId > 0 && nTaskId <= 1024 && CGameWorld.GetTaskManager().StartTask(nTaskId, false))
				{
					CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(nTaskId);
                    Dictionary<string, int> loginProperties = new Dictionary<string, int>() { { "exp", CGameWorld.MainRole().GetAttr((int)eCreatureAttribute.eCA_Experience) } };
                    
					CGameWorld.GetScribeManage().sendBiMessage("StartTask");
				}
			}
			break;

			case (int)Command.ART_TASK_OVER:
				{
					CGameWorld.GetTaskManager().RemoveTask(nTaskId, true);

				}
			break;

			case (int)Command.ART_TASK_FINISH:
			{
				// Two flag bytes follow the id. Any non-zero value counts as true, for later
				// awards and for spell respectively.
				sbyte laterAwards = pPacket.ReadSByte();
				sbyte spell = pPacket.ReadSByte();
				CGameWorld.GetTaskManager().FinishTask((int)nTaskId, 0 != laterAwards, 0 != spell);
			}
			break;

			case (int)Command.ART_TASK_AWARD:
			{
				CGameWorld.GetTaskManager().CloseWait();
				IcNewGuideManagerUI.Instance.HandleGuild();
				CGameWorld.GetTaskManager().OnTaskAward(nTaskId, pPacket);
				CGameWorld.GetScribeManage().sendBiMessage("CompleteTarget");
			}
			break;

			case (int)Command.ART_TASK_REFRESH:
			{
				int nIndex = CGameWorld.GetTaskManager().GetNowTask(nTaskId);
				// The index from GetNowTask is used only when it lies between 0 and 2, which keeps
				// it inside m_nowTasks. Other values are ignored.
				if (nIndex >= 0 && nIndex < 3)
				{
					CGameWorld.GetTaskManager().m_nowTasks[nIndex].ChangeState();
				}
			}
			break;
			case (int)Command.ART_TASK_DAILY_FINISH:
				{
					// Uses the same id range check as ART_TASK_NEW, but calls StartTask with true
					// and skips the guide and BI steps.
					if (nTaskId > 0 && nTaskId <= 1024 && CGameWorld.GetTaskManager().StartTask(nTaskId, true))
					{
						CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(nTaskId);
					}
				}
				break;
			default:
				IcLog.LogError(string.Format("Unhandled r2c_task cmd = {0}", nResult));
				break;
		}

		return true;
	}
	
	/// <summary>
	/// Builds a new item from the packet and adds it to the container named by the first byte;
	/// debris goes to the debris manager instead. The id is read before the item data and assigned
	/// only after a successful read. A failed read returns false before anything is shown.
	/// </summary>
	public static bool net_r2c_add_item(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;

		int nResult = pPacket.ReadSByte();
		if (nResult == (int)EItemContainer.eIC_DEBRIS)
		{
			return CGameWorld.GetDebrisManage().UpdateOneDebris(pPacket);
		}
		CIsObject pObj = new CIsObject();
		int nId = pPacket.ReadInt();
		if (pObj.ReadDataInfo(pPacket, 0) == false)
		{
			return false;
		}
		pObj.m_oId = nId;
		
		// The item is recorded in battleItemList and its count is shown even when the main role
		// has no container of that type. Only AddItem and the task check depend on the container.
		CGameWorld.GetUIDataManager().battleItemList.Add(pObj);
		IcCommonUIManager.Instance.ShowItemNumChange(pObj, pObj.QueryData().GetAttr(0));
		
		CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)nResult);
		if (pContainer != null)
		{
			CGameWorld.MainRole().AddItem(pObj, (EItemContainer)nResult);
			//检查任务是否提示
			CGameWorld.GetTaskManager().UpdateItemTask(pObj.QueryItem().m_iItemID);
		}
		//检查主角技能经验药水		
		if (null != IcCommonUIManager.Instance.HeroEquipManage)
		{
			IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCompulsive();
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns true only when the container exists and actually held the id. Both other cases
	/// return false without any UI change.
	/// </summary>
	public static bool net_r2c_remove_item(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		int nEquipType = pPacket.ReadSByte();
		int id = pPacket.ReadInt();

		CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)nEquipType);
		if (pContainer != null)
		{
			CIsObject obj = pContainer.RemoveItem(id);
			if(obj != null)
			{
				if (null != IcCommonUIManager.Instance.HeroEquipManage)
				{
					IcCommonUIManager.Instance.HeroEquipManage.UpdateBackItem(id, true);
				}
				// The change shown is the negative of the removed stack's attribute 0; for
				// example, -4 for a stack of 4.
				IcCommonUIManager.Instance.ShowItemNumChange(obj, - obj.QueryData().GetAttr(0));

				CGameWorld.GetScribeManage().sendBiMessage("UseItem");
				return true;
			}
			return false;
		}
		return false;
		
	}
	
	/// <summary>
	/// Handles VIP gift packs, HP restoration and month-card refresh. Other codes are logged.
	/// </summary>
	public static bool net_r2c_lifeskill(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		
		sbyte nResult = pPacket.ReadSByte();
		
		switch (nResult)
		{
			case (int)ELifeSkill.ELS_GernalVIPGift:
				{
					sbyte packType = pPacket.ReadSByte();
                    CGameWorld.MainRole().AddVipBao(packType);
				}
				break;
			case (int)ELifeSkill.ELS_ResumeBlood:
				{
					int nAddHpValue = pPacket.ReadInt();
					// Restoration applies to the current fight role. On maps where IsHpSkillMap is
					// true, the fight UI's add-HP timer is reset as well.
					IcRole fightrole = CGameWorld.FightRole();
					if(fightrole != null)
					{
                        fightrole.AddHp(nAddHpValue);
						if (CGameWorld.GetMap().IsHpSkillMap())
						{
							IcCommonUIManager.Instance.FightUIMessageManage.ResetAddHpTime();
						}
					}
				}
				break;
			case (int)ELifeSkill.ELS_Month_Card:
			{
				IcChargePanelManager charge = IcCommonUIManager.Instance.ChargeManage;
				if (charge != null)
				{
					charge.UpdateMonthCardButton();
				}
				break;
			}

			default:
			{
				IcLog.LogError("unhandled r2c_lifeskill commond = " + nResult);
			}
				break;
		}
		
		return true;
	}
	
	public static bool net_r2c_update_skill(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		// Logs with a fixed code of 0 and returns true without reading the packet.
		IcLog.LogError(string.Format("Unhandled r2c_update_skill cmd = {0}", 0));
		return true;
	}

	public static bool net_r2c_use_item(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		
		sbyte nResult = pPacket.ReadSByte();
		
		switch (nResult)
		{
			// Only sub-command 14 is handled. It reads a short item id and, if the item exists,
			// plays a single award; the compound panels then refresh if present.
			case 14:
			{
				short nItemId = pPacket.ReadShort();
				CIsItem item = CGameWorld.GetItemManager().Search(nItemId);
				if (item != null)
				{
					IcGetSingerAward award = IcGetSingerAward.CreateInstance();
					if (award != null)
					{
						// The item id is passed negated with a count of 1, the same convention
						// net_r2c_do_item uses.
						award.SetAward(0, -nItemId, 1);
						award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
					}
				}
				if (IcCommonUIManager.Instance.HeroEquipManage)
				{
					IcCommonUIManager.Instance.HeroEquipManage.CompoundPanel();
				}
				if (IcCommonUIManager.Instance.ActivityManage)
				{
					IcCommonUIManager.Instance.ActivityManage.CompoundPanel();
				}
			}
			break;
			default:
			{
				IcLog.LogError("unhandled r2c_use_item commond = " + nResult);
			}
				break;
		}
		return true;
	}
	
	public static bool net_r2c_snapshot(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		
		// The first int is read to move past it; the main role's snapshot is taken from CGameWorld
		// directly. A short count of other roles follows, each given as an int id and then that
		// role's snapshot data.
		int nRoleId = pPacket.ReadInt();
		CGameWorld.MainRole().ReadSnapShotAsMainRole(pPacket);
		int nRoleNum = pPacket.ReadShort();
		for (int i =0; i < nRoleNum; ++i)
		{
			nRoleId = pPacket.ReadInt();
			IcRole pRole = CGameWorld.GetRoleManager().GetRole(nRoleId);
			if(pRole != null)
			{
                pRole.ReadSnapShot(pPacket);
			}
			else
			{
				// Roles missing from the role manager are logged with their id.
				IcLog.LogError(string.Format("net_r2c_snapshot failed, role={0} not found.", nRoleId));
			}
		}
		return true;
	}
	
	/// <summary>
	/// Moves a fight role to a server grid position. The raw coordinates are kept on the role, and
	/// the world position comes from GetPosition with a raycast height. For the player's own fight
	/// role under auto-system control, sensory memory and fight AI are cleared, and on task maps
	/// the fight data is cleared too.
	/// </summary>
	public static bool net_r2c_teleport(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		
		int nRoleId = pPacket.ReadInt();

		IcRole pRole = CGameWorld.GetRoleManager().GetFightRole(nRoleId);
		if(pRole != null)
		{
			// The coordinates are read only after the role has been found.
			int posX = pPacket.ReadShort();
			int posZ = pPacket.ReadShort();
			pRole.m_serverPositionX = posX;
			pRole.m_serverPositionZ = posZ;
                
			Vector3 posVec3 = CGameWorld.GetSceneManager().GetPosition(posX, posZ, eMapHeightType.raycast);
			pRole.TelePort(posVec3);

			if (pRole == CGameWorld.FightRole())
			{
				var auto_system = CGameWorld.GetAutoSystem();
				if (auto_system != null && auto_system.GetData(pRole) != null)
				{
					var sensory_mem = pRole.GetSensoryMem();
					if (sensory_mem != null)
						sensory_mem.Clear();
					pRole.ClearFightAI(1.0f);

					var curr_map = CGameWorld.GetMap();
					if (curr_map != null && curr_map.IsTaskMap())
					{
						pRole.ClearFightData();
					}
				}
			}
		}
		return true;
	}
	
	public static bool net_r2c_leave_game(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		// The previous game status arrives as a byte. Leaving from login needs no action, leaving
		// from loading closes the map connection, and any other status is logged.
		short nPreGameStatus = pPacket.ReadSByte();
		switch (nPreGameStatus)
		{
		case (short)EGameStatusType.EGameStatusLogin:
			break;
		case (short)EGameStatusType.EGameStatusLoading:
			{
				CGameWorld.GetApp().MapNet.OnClose();
			}
			break;
		default:
			IcLog.LogError(string.Format("unhandled r2c_leave_game command = {0}", nPreGameStatus));
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Handles servant commands: item giving, equipment look changes, servant swaps, skill
	/// learning, formation slots, decomposition, material rewards, rank awards, deaths,
	/// advancement, star-ups, recruiting, transformation and dismissal. Unknown codes are logged.
	/// </summary>
	public static bool net_r2c_pet_command(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		short nResult = pPacket.ReadSByte();
		switch(nResult)
		{
		case (int)Command.EPC_GIVE:
		{
				//给雇员转交物品通知
				CGameWorld.MainRole().GivePetItemNum --;
				if (CGameWorld.MainRole().GivePetItemNum < 1)
				{
					CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGiveItem);
				}
			EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
			if(ret == EToClientMsg.eToClientMsg_OK)
			{
				int dataId = pPacket.ReadInt();
				int equipindex = pPacket.ReadInt();
				// The first int is the backpack item id, and the second int is used as the servant
				// data id for the owner lookup.
				IcRole pPetOwner = CGameWorld.MainRole().GetServantByDataId(equipindex);
				if(pPetOwner != null)
				{
					CIsObject pTransItem = CGameWorld.MainRole().GetBackPack().QueryItemId(dataId);	//alltype
					if(pTransItem != null)
					{
						if (pPetOwner.GetPlayerType() == ERoleType.EROLE_SERVANT)
						{
							CGameWorld.GetTaskManager().CheckFinishedUITask();
						}
                        // GivePetItem moves the item to the servant. If the servant can display
                        // it, its look is updated using the item's engraving effect level.
                        pPetOwner.GetEquipBox().GivePetItem(pTransItem, false, pPetOwner);
						if (pPetOwner.IsCanShowItem(pTransItem.QueryItem(), false))
						{
							int nEffectLevel = pTransItem.GetMingKeEffectLvl();
							pPetOwner.SetShowItemType(pTransItem.QueryItem(), nEffectLevel, false);
						}
						// 更改物品到所属英雄
						IcCommonUIManager.Instance.OnRoleEquip = (int)pTransItem.m_pItem.m_ePart;
						IcHeroEquipManage pEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
						if(null != pEquipManage)
						{
							pEquipManage.UpdateRoleInfo(pPetOwner);
							pEquipManage.ShowBackItem(0, false);
						}
						if (IcCommonUIManager.Instance.CityHandUIManage != null)
						{
							IcCommonUIManager.Instance.CityHandUIManage.UpdateCheckNewItem();
						}
					}
				}
			}
			else
			{
				Language.ShowToClientMsg(ret);
			}

		}
			break;
		case 92:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetItem);
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if(ret == EToClientMsg.eToClientMsg_OK)
				{
					int nModelID = pPacket.ReadInt();
					IcRole pPetOwner = CGameWorld.MainRole().GetServantByDataId(nModelID);
					if(pPetOwner != null)
					{
						int nEquipPort = pPacket.ReadSByte();
						// After OK, the packet carries the servant id and an equipment port byte.
						// The item currently on that port is fetched, and the servant's displayed
						// look is recomputed from it.
						CIsObject pObj = pPetOwner.GetEquipBox().GetPetItem((EEquipPart)nEquipPort, false);	//alltype
						if(pObj != null)
						{
							if (pPetOwner.IsCanShowItem(pObj.QueryItem(), false))
							{
								CIsObject pHatObj = pPetOwner.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Armor);
								// When the item is an EIS_SZ_Armor and the servant still has
								// something on the EEP_Armor port, that item's look is shown with
								// its effect level. Otherwise the fetched item is shown with level
								// 0 and the third argument set to true.
								if (pObj.QueryItem().m_eType == EIsType.EIS_SZ_Armor && pHatObj != null)
								{
									pPetOwner.SetShowItemType(pHatObj.QueryItem(), pHatObj.GetMingKeEffectLvl(), false);
								}
								else
								{
									pPetOwner.SetShowItemType(pObj.QueryItem(), 0, true);
								}
							}
							IcHeroEquipManage pEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
							if(null != pEquipManage)
							{
								pEquipManage.UpdateRoleInfo(pPetOwner);
								pEquipManage.ShowBackItem(0, false);
							}
						}
					}
				}
				else
				{
					Language.ShowToClientMsg(ret);
				}
			}
			break;
		case 30:
			{
				CBaseMap pMap = CGameWorld.GetMap();
				if (pMap != null)
				{
					//怪物镜像原征和试炼场内不刷新英雄
					if (pMap.IsClientDungeonMap() || pMap.IsYuanZhengOrShiLianMap() || pMap.IsBornMap())
					{
						// Returning here skips ChangeServant, so the swap payload stays unread on
						// those maps.
						return true;
					}
				}
				CGameWorld.GetRoleManager().ChangeServant(pPacket);
			}
			break;
		case 31:
			{
				// Closes whatever wait is open right now rather than a specific type. A failed
				// result returns early after its message.
				CGameWorld.GetApp().WaitCloseNow();
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if (ret != EToClientMsg.eToClientMsg_OK)
				{
					Language.ShowToClientMsg(ret);
					return true;
				}
				int nDataID = pPacket.ReadInt();
				int nSkillID = pPacket.ReadShort();
				// The skill level is read as an unsigned byte, after a short skill id.
				int nSkillLevel = pPacket.ReadByte();
				IcRole pPetOwner = CGameWorld.MainRole().GetServantByDataId(nDataID);
				if(null != pPetOwner)
			   	{
					IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f, false);
				   	pPetOwner.LearnSkill(nSkillID, nSkillLevel);
					IcHeroUiManage uiManager = IcCommonUIManager.Instance.HeroUiManage;
					if (null != uiManager && null != uiManager.GetComponentInChildren<IcHeroSkillUi>())
					{
						uiManager.GetComponentInChildren<IcHeroSkillUi>().UpdateRole(uiManager, pPetOwner, true);
					}
				}
				else
				{
					IcLog.LogWarning(string.Format("servant dataId={0} not found.", nDataID));
				}
			}
			break;
		case 35:
			{
				int nServantDataId = pPacket.ReadInt();
				int nValue = pPacket.ReadInt();
				
				IcRole pPetOwner = CGameWorld.MainRole().GetServantByDataId(nServantDataId);
				if(null != pPetOwner)
				{
					IcHeroUiManage uiManager = IcCommonUIManager.Instance.HeroUiManage;
					if(null != uiManager)
					{
						uiManager.UpdateRole(pPetOwner, false);
					}
				}
			}
			break;
		case 34:
			{
				//上阵
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
				int nServantDataID = pPacket.ReadInt();
				int nIndex = pPacket.ReadSByte();
				IcRole pSevant = CGameWorld.MainRole().GetServantByDataId(nServantDataID);
				if (pSevant != null)
				{
					// Places the servant in formation slot nIndex and refreshes that slot on the
					// formation panel if it is present.
					CGameWorld.MainRole().SetZhenServant(nIndex, pSevant, false);
					if (IcCommonUIManager.Instance.ZhenPanelManage)
					{
						IcCommonUIManager.Instance.ZhenPanelManage.UpdateServant(nIndex);
					}
				}
			}
			break;
		case 38:
			{
				//脱阵
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if(ret == EToClientMsg.eToClientMsg_OK)
				{
					sbyte nIndex = pPacket.ReadSByte();
					// RemoveZhenServant returns the removed role. The panel refreshes the slot
					// only when something was removed.
					IcRole role = CGameWorld.MainRole().RemoveZhenServant(nIndex, false);
					if (role != null)
					{
						if (IcCommonUIManager.Instance.ZhenPanelManage)
						{
							IcCommonUIManager.Instance.ZhenPanelManage.UpdateServant(nIndex);
						}
					}
				}
				else
				{
					Language.ShowToClientMsg(ret);
				}
				
			}
			break;
		case 39:
			{	// 分解英雄化物
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if (ret == EToClientMsg.eToClientMsg_OK)
				{
					if (IcCommonUIManager.Instance.PreparingPanelManager != null)
					{
						IcCommonUIManager.Instance.PreparingPanelManager.UpdateFenJiePanel();
					}
				}
				else
				{
					Language.ShowToClientMsg(ret);
				}
			}
			break;
		case 40:
			{	// 增加材料
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if (ret == EToClientMsg.eToClientMsg_OK)
				{
					short num = pPacket.ReadShort();
					IcGetSingerAward award = IcGetSingerAward.CreateInstance();
					if(award != null)
					{
						// Shows a single award with a fixed first argument of 5 and the count read
						// from the packet.
						award.SetAward(0, 5, num);
						award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
					}
				}
				else
				{
					Language.ShowToClientMsg(ret);
				}
			}
			break;
		case (int)Command.EPC_SERVANT_JIANG:
			{
				int servantId = pPacket.ReadInt();
				sbyte jiang = pPacket.ReadSByte();
				// The preparing panel refreshes all servants only when GiveServantJiang returns
				// true.
				if (CGameWorld.MainRole().GiveServantJiang(servantId, jiang))
				{
					IcPreparingPanelManager pre = IcCommonUIManager.Instance.GetPreParManager();
					if (pre)
					{
						pre.UpdateAllServant();
					}
				}
			}
			break;
		case (int)Command.EPC_SERVANT_JIANG_NOT:
			{
				sbyte jiang = pPacket.ReadSByte();
				// Same as the case above, but only the award byte is read and GetServantJiang
				// decides whether to refresh.
				if (CGameWorld.MainRole().GetServantJiang(jiang))
				{
					IcPreparingPanelManager pre = IcCommonUIManager.Instance.GetPreParManager();
					if (pre)
					{
						pre.UpdateAllServant();
					}
				}
			}
			break;
		case (int)Command.EPC_DIE:
			{
				int nDieDataId = pPacket.ReadInt();
				int nKillDataId = pPacket.ReadInt();
				IcRole pDie = CGameWorld.GetRoleManager().GetRole(nDieDataId);
				if (pDie != null)
				{
					// Marks the dying role for its death animation. A killer id of 0 or less skips
					// the killer lookup.
					pDie.m_bDeadAni = true;
					IcRole pKiller = null;
					if (nKillDataId > 0)
					{
						pKiller = CGameWorld.GetRoleManager().GetRole(nKillDataId);
					}
                    string logMsg =  pKiller != null ? "by " + pKiller.GetLogName() : string.Empty;
				}
			}
			break;
		case (int)Command.EPC_CHALLENGE_RESULT:
			{
				// The advancement result is parsed by the attribute panel, and only when that
				// panel is present; a sound plays first.
				if (null != IcCommonUIManager.Instance.AttributePanelManage)
				{
					IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f, false);
					IcCommonUIManager.Instance.AttributePanelManage.JinjieReturn(pPacket);
				}
			}
			break;
		case (int)Command.EPC_ADDSTAR:
			{
				// The star-up wait closes first. Each panel that is present then plays a sound and
				// handles the result from the packet.
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpStar);
				if (null != IcCommonUIManager.Instance.ZhaoHuanPanelManage)
				{
					IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f, false);
					//更新升星成功英雄
					IcCommonUIManager.Instance.ZhaoHuanPanelManage.AddStarReturn(pPacket);
				}
				if (null != IcCommonUIManager.Instance.AttributePanelManage)
				{
					IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f, false);
					IcCommonUIManager.Instance.AttributePanelManage.AddStarReturn(pPacket);
				}
			}
			break;
		case (int)ClientServant.SERVANT_ADD:
			{
				// A recruit answered: sbyte EToClientMsg, then on OK the hero (IcPlayer.ReadAddServant).
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				IcRole pRecruit = null;
				if (ret == EToClientMsg.eToClientMsg_OK)
				{
					pRecruit = CGameWorld.MainRole().ReadAddServant(pPacket);
				}
				else
				{
					Language.ShowToClientMsg(ret);
				}
				// On failure pRecruit stays null, and RecruitReturn is still called with null.
				IcZhaoHuanPanelManage zhaoHuan = IcCommonUIManager.Instance.ZhaoHuanPanelManage;
				if (zhaoHuan != null)
				{
					zhaoHuan.RecruitReturn(pRecruit);
				}
			}
			break;
		case 8:	//副本切换
			break;
		case 32:
		{
			//更换武将（共鸣仪）
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
			EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
			// On success, only the source servant id follows. The summon panel shows its second
			// stage for that servant when both the servant and the panel exist.
			if (ret == EToClientMsg.eToClientMsg_OK)
			{
				int nServantSrcDataId = pPacket.ReadInt();
				IcRole pTransformServant = CGameWorld.MainRole().GetServantByDataId(nServantSrcDataId);
				if (pTransformServant != null && IcCommonUIManager.Instance.ZhaoHuanPanelManage != null)
				{
					IcCommonUIManager.Instance.ZhaoHuanPanelManage.ShowZhaoHuanSecond(pTransformServant, true);
				}
			}
			else
			{
				Language.ShowToClientMsg(ret);
			}
			break;
		}
		case (int)Command.EPC_FIRE:
		{
			//解聘雇员
			EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
			if (ret == EToClientMsg.eToClientMsg_OK)
			{
				int nServantID = pPacket.ReadInt();
				// RemoveServant returns the removed creature. GetServantAllItem is called on its
				// equipment box when the box exists. Setting the local to null only drops this
				// reference.
				CBaseCreature pPet = CGameWorld.MainRole().RemoveServant(nServantID);
				if(pPet != null)
				{
					if (pPet.GetEquipBox() != null)
					{
						pPet.GetEquipBox().GetServantAllItem();
					}
					pPet = null;
				}
			}
			else
			{
				Language.ShowToClientMsg(ret);
			}
		}
			break;
		default:
			IcLog.LogError(string.Format("unhandled r2c_pet_command command = {0}", nResult));
			break;
		}
		
		return true;
	}
	
	public static bool net_r2c_change_scene(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		short nChangeType = pPacket.ReadSByte();
		switch (nChangeType)
		{
		case (short)R2CChangeSceneCmd.eEnterScene:
			{
			// Reads a short map id and a grid position. The converted world position is stored as
			// the main role's initial position before ChangeToMap is called.
			int nMapId = pPacket.ReadShort();
			int posX = pPacket.ReadShort();
			int posZ = pPacket.ReadShort();

				CGameWorld.MainRole().m_initPosition = CGameWorld.GetSceneManager().GetPosition(posX, posZ);
			CGameWorld.GetSceneManager().ChangeToMap(nMapId, true);
			}
			break;
		case 4:	//队伍副本满了
		{
			IcLog.LogError("team dungeon is full, please wait...");
			string text = Language.Get("No_CopyMap");
			IcMessageQueue.PushMessage(text);
		}
			break;
		default:
			IcLog.LogError(string.Format("unhandled r2c_change_scene command = {0}", nChangeType));
			break;
		}
		return true;
	}
	
	public static bool net_r2c_dungeon(short cmdID, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		short dungeonCmd = pPacket.ReadSByte();
		switch (dungeonCmd)
		{
		case (int)Command_R2C_Dungeon.eEnter:
			{
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEnterMap);

			// The map change is requested before the fight base info is read from the rest of the
			// packet. Guide handling runs for every map id except 2001.
			int MapID = pPacket.ReadShort();
			CGameWorld.GetSceneManager().ChangeToMap(MapID, false);
			CGameWorld.GetSceneManager().ReadFightBaseInfo(pPacket);
				if (MapID != 2001)
				{
					IcNewGuideManagerUI.Instance.HandleGuild();
				}
			}
			break;
		case (int)Command_R2C_Dungeon.eEnterClientDungeon:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEnterMap);
				int MapID = pPacket.ReadShort();
				CGameWorld.GetSceneManager().ChangeToClientMap(MapID, false, true);
				// Fight base info follows only when the flag byte is 1. Guide handling runs for
				// every client dungeon.
				sbyte nHasMonsterMirroring = pPacket.ReadSByte();
				if(nHasMonsterMirroring == 1)
				{
					CGameWorld.GetSceneManager().ReadFightBaseInfo(pPacket);
				}
				IcNewGuideManagerUI.Instance.HandleGuild();
			}
			break;
		case (int)Command_R2C_Dungeon.eUpdateArena:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
				if (IcCommonUIManager.Instance.ArenaPanelManage)
				{
					IcCommonUIManager.Instance.ArenaPanelManage.UpdateInfo();
				}
			}
			break;
		case (int)Command_R2C_Dungeon.eEnterDungeonFail:
			{
				int PlayRetCode = pPacket.ReadSByte();
                Language.ShowToClientMsg((EToClientMsg)PlayRetCode);
			}
			break;
		case (int)Command_R2C_Dungeon.eAddDropItem:
			{
				CIsObject pObj = new CIsObject();
				// A failed ReadSeeInfo returns false. A successfully read drop is added only when
				// a map is loaded.
				if (pObj.ReadSeeInfo(pPacket) == false)
				{
					return false;
				}
				if (CGameWorld.GetMap() != null)
				{
					CGameWorld.GetMap().AddDropItem(pObj, true);
				}
			}
			break;
		case 50:
			// Both codes stop the repeated dungeon-clear sending first. Code 50 then reads the
			// clear result, and code 51 returns to the city.
			CGameWorld.GetGameHandler().StopSendDungeonClear();
			CGameWorld.GetSceneManager().RecvDungeonClear(pPacket);
			break;
		case 51:
			CGameWorld.GetGameHandler().StopSendDungeonClear();
			CGameWorld.GetSceneManager().ReturnToCity();
			break;
		case (int)Command_R2C_Dungeon.eResult:
			{
				IcCombatSettlementUI cardUi = IcCommonUIManager.Instance.CombatSettlementManage;
				if (cardUi != null)
				{
					cardUi.RecvDungeonCard(pPacket);
				}
			}
			break;
		case (int)Command_R2C_Dungeon.eResultIndicator:
			break;
		case (int)Command_R2C_Dungeon.eQuickPlay:
			{
				if (null != IcCommonUIManager.Instance.WorldMapUIManage)
				{
					IcCommonUIManager.Instance.WorldMapUIManage.CloseWait();
					IcCommonUIManager.Instance.WorldMapUIManage.ReadQuickFight(pPacket);
				}
			}
			break;
		case 9:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
				if(CGameWorld.GetMap().IsArenaMap())
				{
					// PvP result data is read only on arena maps; elsewhere the arena wait just
					// closes.
					CGameWorld.GetArenaDataManage().ReadPvpResultData(pPacket);
				}
			}
			break;
		case 8:
		{
			//战役副本开始
			EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
			if( ret == EToClientMsg.eToClientMsg_OK)
			{
				if(null != IcCommonUIManager.Instance.WorldMapUIManage)
				{
					IcCommonUIManager.Instance.WorldMapUIManage.UpdateFromServer();
				}
				CGameWorld.MainRole().CleckChapterBox();
			}
			else
			{
				Language.ShowToClientMsg(ret);
			}
		}
		
			break;
		case (int)Command_R2C_Dungeon.eUpdateJunXianSkill :
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpJunXianSkill);
				EToClientMsg ret = (EToClientMsg) pPacket.ReadSByte();
				// The skill index is read before the result is checked, so it is consumed either
				// way. Only an OK result passes it to the JunXian panel.
				sbyte skillIndex = pPacket.ReadSByte();
				if( ret == EToClientMsg.eToClientMsg_OK)
				{
					IcJunXianPanel junXianPanel = IcCommonUIManager.Instance.GetJunXianPanel();
					if (null != junXianPanel)
					{
						junXianPanel.UpdateReturn(skillIndex);
					}
				}
				else
				{
				
					Language.ShowToClientMsg(ret);
				}
			}
			break;
		default:
			IcLog.LogError(string.Format("unhandled r2c_dungeon command = {0}", dungeonCmd));
			break;
		}
		
		return true;
	}
	
	public static bool net_l2c_friend_command(short cmdId, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		
		// Returns the sociality data's own result for the friend packet.
		bool recved = CGameWorld.GetSocialityData().ReceFriendData(pPacket);
		
		return recved;
	}
	
	/// <summary>
	/// Handles sell and buyback results, purchase results and limited shop data. Unlisted codes are
	/// ignored and return true.
	/// </summary>
	public static bool net_r2c_shop_item(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null) return false;
		
		sbyte subCmd = pPacket.ReadSByte();
		
		switch (subCmd)
		{
		case 2:		//出售
		case 3:
		{	//回购5个物品
			sbyte canBuy = pPacket.ReadSByte();
			// A zero canBuy does nothing. Any other value marks the sell or decompose UI's items
			// done when that UI exists.
			if (canBuy == 0)
			{
				//背包已满，无法购买
			}
			else
			{
				IcEquipSellOrFenJieUI uiCost = IcCommonUIManager.Instance.GetComponentInChildren<IcEquipSellOrFenJieUI>();
				if (uiCost != null)
				{
					uiCost.SetItemsDone();
				}
			}
			break;
		}
		case 9:
		{	//购买物品存在数据问题
			short nItemId = pPacket.ReadShort();
			// An item id of -1 requests fresh mall quota data and returns false without reading a
			// result byte.
			if (nItemId == -1)
			{
				CGameWorld.GetItemManager().SendGetMallQuotaData();
				return false;
			}
			
			sbyte nRetCode = pPacket.ReadSByte();
			// Only return code 1 is success. For a VIP shop item, an open shop panel alone is
			// refreshed; without one, the city UI, text effect and add-stuff panels are refreshed.
			// The activity shop and backpack capacity refresh on every success.
			if(nRetCode == 1)
			{
				IcMessageQueue.PushMessage(Language.Get("TextBuySucess"));
				
				stVipShopData itemData = CGameWorld.GetItemManager().GetVipShopItem(nItemId);
				if (itemData != null)
				{
					if (null != IcCommonUIManager.Instance.GetShopManage())
					{
						IcCommonUIManager.Instance.GetShopManage().UpdateNowShopItem();
					}
					else
					{
						if (null != IcCommonUIManager.Instance.GetCityUIManager())
						{
							IcCommonUIManager.Instance.GetCityUIManager().UpdateAddTiliNaiLi();
						}
						if (IcCommonUIManager.Instance.TextEffectUIManage != null)
						{
							IcCommonUIManager.Instance.TextEffectUIManage.UpdateAddStuff();
						}
						if (IcCommonUIManager.Instance.AddStuffUIManage != null)
						{
							IcCommonUIManager.Instance.AddStuffUIManage.UpdateInfo();
						}
					}
				}

                if (IcCommonUIManager.Instance.OpActivityManage != null)
                {
                    IcCommonUIManager.Instance.OpActivityManage.ClearinfoParent();
                    IcCommonUIManager.Instance.OpActivityManage.UpdateShop();
                }

				//检查背包容量，若有请求将容量+1
				if (IcCommonUIManager.Instance.HeroEquipManage != null)
				{
					IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCapacity();
				}
			}
			else
			{
				IcMessageQueue.PushMessage(Language.Get("TextBuyFail"));
			}
		}
			break;
		case 23://读取智慧商店
			CGameWorld.GetItemManager().ReadLimitShopData(pPacket);
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Routes achievement and activity-level packets to their data managers, which read the payload
	/// themselves. Each call is skipped when its manager is null.
	/// </summary>
	public static bool net_r2c_chengjiu(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null) return false;
		
		sbyte subCmd = pPacket.ReadSByte();
		
		switch (subCmd)
		{
		case 1:
			{//更新一个节点
				if(CGameWorld.GetChengJiuData() != null)
					CGameWorld.GetChengJiuData().ReadOneChengJiuInfo(pPacket, false);		//读取属性
			}
			break;
		case 3:
		{	//获取奖励
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetCJAward);
			// Read as an unsigned byte and cast to EToClientMsg, unlike most other result reads,
			// which use a signed byte.
			EToClientMsg nRetCode = (EToClientMsg)pPacket.ReadByte();
			if (nRetCode == EToClientMsg.eToClientMsg_OK)
			{
				if(CGameWorld.GetChengJiuData() != null)
					CGameWorld.GetChengJiuData().ReadOneChengJiuInfo(pPacket, true);		//读物品显示
				if (null != IcCommonUIManager.Instance.AchievementPanelManage)
				{//成就界面刷新
					IcCommonUIManager.Instance.AchievementPanelManage.TriggerFromServer();
				}
				if (null != IcCommonUIManager.Instance.Acheivemanager)
				{
					IcCommonUIManager.Instance.Acheivemanager.TriggerFromServer();
				}
				if (null != IcCommonUIManager.Instance.CityHandUIManage)
				{
					IcCommonUIManager.Instance.CityHandUIManage.SetHuoYueTip(true);
				}
			}
			else
			{
				Language.ShowToClientMsg(nRetCode);
			}
			break;
		}
		case 2:
			if(CGameWorld.GetChengJiuData() != null)
				CGameWorld.GetChengJiuData().ReadAllChengJiuInfo(pPacket);
			break;
			
		case 4://更新活跃度
			if(CGameWorld.GetHuoYueData() != null)
				CGameWorld.GetHuoYueData().UpdateHuoYueInfo(pPacket);
			break;
		case 5://读取所有活跃度
			if(CGameWorld.GetHuoYueData() != null)
				CGameWorld.GetHuoYueData().ReadAllHuoYueInfo(pPacket);
			break;
		case 6://读取所有活跃度状态
			if(CGameWorld.GetHuoYueData() != null)
				CGameWorld.GetHuoYueData().UpdateState(pPacket);
			break;
		default:
			IcLog.LogError(string.Format("unhandled r2c_chengjiu command = {0}", subCmd));
			break;
		}
		
		return true;
	}
	
	public static bool net_l2c_chat(short cmdId, CG_CmdPacket pPacket)
	{
		if(pPacket == null)
			return false;
		
		// Returns false when no achievement data manager exists. Otherwise the chat UI data reads
		// the chat info.
		IcChengJiuDataManage chengjiu = CGameWorld.GetChengJiuData();
		if(null == chengjiu)
			return false;
		
		CGameWorld.GetUIManager().GetChatUIData().SetChatInfo(pPacket);
		
		return true;
	}

	public static bool net_r2c_use_skill(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		// Hands the whole packet to the fight manager and returns true for any non-null packet;
		// the fight handlers below follow the same pattern.
		CGameWorld.GetFightManager().RecvUseSkill(pPacket);
		
		return true;
	}
	
	public static bool net_r2c_effect_list(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvEffectList(pPacket);
		
		return true;
	}
	
	public static bool net_r2c_show_other_type(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvShowOtherType(pPacket);
		
		return true;
	}

	public static bool net_r2c_relive(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvRelive(pPacket);
		
		return true;
	}

	public static bool net_r2c_update_state_attr(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvUpdateStateAttr(pPacket);
		
		return true;
	}
	
	public static bool net_r2c_skill_hp(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvSkillHp(pPacket);
		
		return true;
	}

	public static bool net_r2c_dixiao_hp(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvDixiaoHp(pPacket);
		
		return true;
	}

	public static bool net_r2c_teshu_hp(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvTeshuHp(pPacket);
		
		return true;
	}

	public static bool net_r2c_fanshan_hp(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvFanshanHp(pPacket);
		
		return true;
	}

	public static bool net_r2c_fight_hp(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvFightHp(pPacket);
		
		return true;
	}
	
	public static bool net_r2c_level_up(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetRoleManager().ReadRoleUp(pPacket);
		
		return true;
	}
	
	public static bool net_r2c_killed(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetFightManager().RecvKilled(pPacket);
		
		return true;
	}
	
	public static bool net_r2c_begin_see(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		// Unlike the fight handlers above, this one and the next two return the fight manager's
		// own result.
		return CGameWorld.GetFightManager().RecvBeginSee(pPacket);
	}
	
	public static bool net_r2c_end_see(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		return CGameWorld.GetFightManager().RecvEndSee(pPacket);
	}

	public static bool net_r2c_show_type(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		return CGameWorld.GetFightManager().RecvShowType(pPacket);
	}
	
	public static bool net_r2c_team(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null) return false;
		
		CGameWorld.GetTeamManager().RecvR2CTeam(pPacket);
		
		return true;
	}
	
	/// <summary>
	/// Handles hero favour, trial resets, tower exits and settlements, soul infusion, YuanZheng,
	/// MiJing, ShiLian, DuoCheng and guild crystal events. Most of these replies use 0 for success,
	/// while several cases in net_r2c_even use 1.
	/// </summary>
	public static bool net_r2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null) return false;
		
		int cmd = (int)pPacket.ReadSByte();
		switch (cmd)
		{
		case 95:	//武将好感度信息请求
			int nRetVal = pPacket.ReadSByte();
			// A zero result carries a data id for the hero panel. Any other value is shown as a
			// client message.
			if (nRetVal == 0)
			{
				int DataId = pPacket.ReadInt();
				IcHeroUiManage heroUiManage = IcCommonUIManager.Instance.HeroUiManage;
				if (heroUiManage != null)
				{
					heroUiManage.FavorReturn(DataId);
				}
			}
			else
			{
			Language.ShowToClientMsg((EToClientMsg)nRetVal);
			}
			break;
		case 100:	//重置试炼副本次数
			{
				int nResult = pPacket.ReadSByte();
				if (nResult == 0)
				{
					IcMessageQueue.PushMessage(Language.Get("ResetTrialSuccess"));
					if (IcTrialMain.instance != null)
					{
						IcTrialMain.instance.UpdateRemainChance(true);
					}
				}
				else
				{
					Language.ShowToClientMsg((EToClientMsg)nResult);
				}
				// The activity panel's wait is closed whatever the reset result was.
				IcActivityPanelManager pActivityPanelManager = IcCommonUIManager.Instance.ActivityManage;
				if (null != pActivityPanelManager)
				{
					pActivityPanelManager.CloseWait();
				}
			}
			break;

		case 98:	//退出爬塔
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLouEnd);
				// On success on a Lou map, the packet carries the highest layer reached. Nothing
				// further happens unless that layer equals the current wave.
				int nResult = pPacket.ReadSByte();
				if (nResult == 0)
				{
					CBaseMap pMap = CGameWorld.GetMap();
					if (pMap != null && pMap.IsLouMap())
					{
						int nMaxLayer = pPacket.ReadShort();
						int nLevel = pMap.currentWave;
						if (nMaxLayer == nLevel)
						{
							// Waves above 99 show the IsTrialMax box, whose OK returns to the
							// city.
							if (nLevel > 99)
							{
								IcMessageBox.ShowMessage(Language.Get("IsTrialMax"), Language.Get("OK"), string.Empty, new IcMessageBox.Callback(ReturnToCity));
								return true;
							}

							// The next wave loads only if trial data exists for the current level,
							// the player level meets its minimum, and the empty slots cover its
							// award count. For example, 2 free slots against 3 awards stops with
							// the pack message. Each blocking box returns to the city on OK.
							stTrialLvl nextLvlData;
							if (!CGameWorld.GetTrialManager().GetTrialLevel(nLevel, out nextLvlData))
								return true;

							if (CGameWorld.MainRole().GetLevel() < nextLvlData.minLvl)
							{
								IcMessageBox.ShowMessage(string.Format(Language.Get("FormatShiLianNeed"), nextLvlData.minLvl), Language.Get("OK"), string.Empty, new IcMessageBox.Callback(ReturnToCity));
								return true;
							}

							int iAwardCount = nextLvlData.GetAwardCount(-1);
							if (CGameWorld.MainRole().GetEmptyItemCount() < iAwardCount)
							{
								IcMessageBox.ShowMessage(Language.Get("TrialPackNotEnough"), Language.Get("OK"), string.Empty, new IcMessageBox.Callback(ReturnToCity));
								return true;
							}

							pMap.HideLevel(true);
							// Loads currentWave plus one; for example, after wave 12 is cleared,
							// wave 13 loads.
							pMap.LoadWave(pMap.currentWave + 1);
						}
					}
					
				}
				else
				{
					Language.ShowToClientMsg((EToClientMsg)nResult);
				}
			}
			break;
		case 99:	//试炼结算
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
				CGameWorld.GetTrialManager().ClearDisplay();
				int nResult = pPacket.ReadSByte();
				if (nResult == 0)
				{
					// Reads an award count and a starting level. Each entry begins with a flag
					// byte, and a 0 ends the list early. The level label increases by one per
					// entry whether or not the award parsed; for example, a start of 10 with three
					// entries labels them 10, 11 and 12.
					sbyte nCount = pPacket.ReadSByte();
					int nMinValue = pPacket.ReadShort();
					
					stGetAward pAward = new stGetAward();
					StringBuilder builder = new StringBuilder(128);
					CGameWorld.GetTrialManager().ClearAwardList();
					
					for (int i = 0; i < nCount; ++i)
					{
						if (pPacket.ReadSByte() == 0)
						{
							break;
						}
						// The builder is reused for every entry, so its length is reset before
						// each line is built.
						builder.Length = 0;
						if (pAward.ReadCmd(pPacket))
						{
							builder.AppendFormat(string.Format(Language.Get("AwardLevel"), nMinValue));
							builder.Append(IcRichTextUtil.ColorFormat(IcColorDB.YELLOW));
							pAward.AppendStringBuilder(builder);
							CGameWorld.GetTrialManager().AddDisplay(builder.ToString());
							CGameWorld.GetTrialManager().AddAwardItem(pAward);
						}
						++nMinValue;
					}
					pAward = null;
					if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLouMap())
					{
						IcCommonUIManager.Instance.DeleteWindow("shiLianSuccessPanel");

					}
					if (IcCommonUIManager.Instance.ActivityManage != null)
					{
						// QuickShiLian gets the count from the header even if the list ended
						// early.
						IcCommonUIManager.Instance.ActivityManage.QuickShiLian(nCount);
					}
				}
				else
				{
					Language.ShowToClientMsg((EToClientMsg)nResult);
				}
			}
			break;
		case (int)Command.EV_ZHUHUN:
			int nZhuHunRetCode = pPacket.ReadSByte();
			int nItem = pPacket.ReadInt();
			if (nZhuHunRetCode == 0)
			{
				// The int read after the code is used as a servant data id. On success that
				// servant's attributes are recounted before the panels refresh.
				IcRole ItemRole = CGameWorld.MainRole().GetServantByDataId(nItem);
				if (ItemRole != null)
				{
					ItemRole.CountAttr();
				}
				
				IcHeroUiManage heroman = IcCommonUIManager.Instance.HeroUiManage;
				if (null != heroman)
				{
					IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang02"), 1.0f, false);
					if (null != heroman)
					{
						heroman.ZhuHunReturn();
					}
				}
				//属性界面刷新
				if (null != IcCommonUIManager.Instance.AttributePanelManage)
				{
					IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang02"), 1.0f, false);
					IcCommonUIManager.Instance.AttributePanelManage.ZhuHunReturn();
				}
			}
			else
			{
				Language.ShowToClientMsg((EToClientMsg)nZhuHunRetCode);
			}
			break;
		case (int)Command.EV_YUANZHENGTIME://征服领域 设置刷新剩余时间
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengReset);
			int nResetRetCode = pPacket.ReadSByte();
			if (nResetRetCode == 0)
			{
				IcMessageQueue.PushMessage(Language.Get("UpdateOk"));
				if (IcCommonUIManager.Instance.ActivityManage)
				{
					IcCommonUIManager.Instance.ActivityManage.UpdateYuanZhengInfo();
				}
			}
			else
			{
				Language.ShowToClientMsg((EToClientMsg)nResetRetCode);
			}
			break;
		case (int)Command.EV_YUANZHENGBEGIN://征服领域 开始战斗
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengBegin);
			int nBeginRetCode = pPacket.ReadSByte();
			if (nBeginRetCode == 0)
			{
				// Servant HP is read before monster HP, matching the order in which they appear in
				// the packet.
				CGameWorld.MainRole().ReadAllServantYuanZhengHp(pPacket);
				CGameWorld.MainRole().ReadYuanZhengMonsterHp(pPacket);
				if (null != IcCommonUIManager.Instance.ActivityManage)
				{
					IcCommonUIManager.Instance.ActivityManage.ShowYuanZhengSelect();
				}
			}
			else
			{
				Language.ShowToClientMsg((EToClientMsg)nBeginRetCode);
			}
			break;
		case (int)Command.EV_YUANZHENGEND://征服领域 结束战斗
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengEnd);
			int nEndRetCode = pPacket.ReadSByte();
			if (nEndRetCode == 0)
			{
				// On a win, the map's level display is hidden, monster HP and award data are read
				// in that order, and the success panel opens with the YuanZheng award target. A
				// loss opens the resurrection panel.
				sbyte nWin = pPacket.ReadSByte();
				if (nWin == 1)
				{//打胜
					CBaseMap map = CGameWorld.GetMap();
					if (map != null && map.IsYuanZhengMap())
					{
						map.HideLevel(true);
					}
					CGameWorld.MainRole().ReadYuanZhengMonsterHp(pPacket);
					CGameWorld.GetArenaDataManage().ReadYuanZhengAwardData(pPacket);
					IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
					IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel");
				}
				else
				{
					IcCommonUIManager.Instance.ShowResurrePanel();
				}
			}
			else
			{
				Language.ShowToClientMsg((EToClientMsg)nEndRetCode);
			}
			break;
		case (int)Command.EV_YUANZHENGUPDATE:
			CGameWorld.MainRole().ReadUpdateMijng(pPacket);
			break;
		case (int)Command.EV_MIJINGINFO://秘境
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMiJing);
			// A second byte selects the MiJing sub-command. Unlisted values read nothing else,
			// after the wait has closed.
			sbyte cmdMiJing = pPacket.ReadSByte();
			int nRetMiJingCode = 0;
			switch (cmdMiJing)
			{
			case 1:
				nRetMiJingCode = pPacket.ReadSByte();
				if (nRetMiJingCode == 0)
				{
					int nMiJing = pPacket.ReadSByte();
					if (null != IcCommonUIManager.Instance.WorldMapUIManage)
					{
						IcCommonUIManager.Instance.WorldMapUIManage.SetFightMiJing(nMiJing);
					}
				}
				else
				{
					Language.ShowToClientMsg((EToClientMsg)nRetMiJingCode);
				}
				break;
			case 3:
				nRetMiJingCode = pPacket.ReadSByte();
				if (nRetMiJingCode == 0)
				{
					CGameWorld.MainRole().UpdateMijingOne(pPacket);
				}
				else
				{
					Language.ShowToClientMsg((EToClientMsg)nRetMiJingCode);
				}
				break;
			case 4://秘境奖励查询
				CGameWorld.GetArenaDataManage().ReadMiJingAward(pPacket);
				break;
			case 5://秘境更新开启状态
				nRetMiJingCode = pPacket.ReadSByte();
				if (nRetMiJingCode != 0)
				{
					Language.ShowToClientMsg((EToClientMsg)nRetMiJingCode);
				}
				break;
			}
			
			break;
		case (int)Command.EV_SHILIANINFO://试炼查询
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeShiLian);
				EToClientMsg nRetShiLianCode = (EToClientMsg)pPacket.ReadSByte();				
				if (nRetShiLianCode == EToClientMsg.eToClientMsg_OK)
				{
					CGameWorld.GetArenaDataManage().ReadShiLianAward(pPacket);
				}
				else
				{
					Language.ShowToClientMsg(nRetShiLianCode);
				}
			}
			break;
		case (int)Command.EV_DUOCHENGINFO://军团领域占领肉鸽
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			int nTypeD = pPacket.ReadSByte();
			int nIdD = pPacket.ReadInt();
			// Only type 1 is acted on. The main role's own id shows a message, and any other id is
			// passed to the UI data callback.
			if (nTypeD == 1)
			{//自己肉鸽防守失败
				if (nIdD == CGameWorld.MainRole().m_iDataId)
				{
					IcMessageQueue.PushMessage(Language.Get("TextDUochengOut"));
				}
				else
				{
					CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal, nIdD);
				}
			}
			break;
		case (int)Command.EV_GUILDGUAJUN://军团光环更换军团
			{
				int nGuildId = pPacket.ReadInt();
				int nGuildNum = pPacket.ReadInt();
				string strMaster = pPacket.ReadString();
				// The first int is used as the role id for the lookup, and the second becomes that
				// role's guild id. The role is renamed with the crystal prefix and the master's
				// name.
				IcRole pRole = CGameWorld.GetRoleManager().GetRole(nGuildId);
				if (pRole != null)
				{
					pRole.SetName(string.Format("{0}:{1}",Language.Get("GuildDuoChengShuiJing"), strMaster));
					pRole.guildName = strMaster;
                    pRole.m_iGuildId = nGuildNum;
					pRole.UpdateTitle();
				}
				IcMessageQueue.PushMessage(string.Format(Language.Get("TextCrystalHasRobe"), strMaster));
			}
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Message-box callback shared by the tower-exit boxes. It ignores its arguments and returns to
	/// the city.
	/// </summary>
	private static void ReturnToCity(params object[] ps)
	{
		CGameWorld.GetSceneManager().ReturnToCity();
	}
	
	public static bool net_l2c_team(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null) return false;
		
		CGameWorld.GetTeamManager().RecvL2CTeam(pPacket);
		
		return true;
	}
	
	/// <summary>
	/// Handles boss party events, gifts, rank awards, repeat login, PvP and plunder updates,
	/// promotion exchange and PK info. Unknown codes are ignored without a log.
	/// </summary>
	public static bool net_l2c_even(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null) return false;
		
		int cmd = (int)pPacket.ReadSByte();
		switch (cmd)
		{
		case (int)Command.EEV_USER_IS_FIRE:
			CGameWorld.GetTeamManager().ReadAllBaoMingBigBoss(pPacket);
			break;
			
		case (int)Command.EEV_AGREE_IS_FIRE:
			CGameWorld.GetTeamManager().ReadPlayerAddToBigBoss(pPacket);
			break;
		case (int)Command.EEV_REFUSE_IS_FIRE:
			CGameWorld.GetTeamManager().ReadPlayerRemoveForBigBoss(pPacket);
			break;
		case (int)Command.EEV_GET_FRIEND_IS_FIRE:
			CGameWorld.GetTeamManager().CreateBigBossFriend(pPacket);
			break;
			
		case (int)Command.EEV_START_ATTACK_IFRIES:
			CGameWorld.GetTeamManager().ReadStartFightBigBoss(pPacket);
			break;
			
		case (int)Command.EEV_IFRIES_USER:
			CGameWorld.GetTeamManager().ReadLockBigBoss(pPacket);
			break;
		case (int)Command.EEV_SEND_GIFT:
			CGameWorld.GetMailDataManage().UpLiPin(pPacket);
			break;
		case (int)Command.EEV_TAKE_GIFT:
			CGameWorld.GetMailDataManage().ReceLiPin(pPacket);	
			break;
		case (int)Command.EEV_RANK_AWEAR:
			CGameWorld.GetApp().RecePaiHang(pPacket);
			break;
		case (int)Command.EEV_CALL_OTHER_LINE:
			//其他服务器登录
			IcMessageBox.ShowMessage(Language.Get("error_login_repeat"));
			// Shows the repeat-login box and logs in again right away, without waiting for the box
			// to be dismissed.
			CGameWorld.GetGameHandler().LoginAgain();
			break;
		case (int)Command.EEV_PVP_LEVEL:
			//检查 自己是否已经挑战上限
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
			CGameWorld.GetArenaDataManage().ReadUpdateCanPvpPlayer(pPacket);
			break;
		case (int)Command.EEV_PVP_FIGHT_INFO:
			CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
			break;
		case (int)Command.EEV_PVP_LIST:
			CGameWorld.GetArenaDataManage().ReadAddOnePvpJiLu(pPacket);
			break;
		case (int)Command.EEV_PVP_ADD:
			CGameWorld.GetArenaDataManage().ReadAllPvpJiLu(pPacket);
			break;
		case (int)Command.EEV_PVP_OUT_RANGE:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
			int nRank = pPacket.ReadInt();
			string nRoleName = pPacket.ReadString();
			int nFingut = pPacket.ReadInt();
			 IcMessageBox.ShowMessage(string.Format(Language.Get("FormatTiaoZhanChange"), nRoleName, nRank, nFingut));
			break;
		case (int)Command.EEV_PVP_RANK_CHANGE:
			EToClientMsg nRankRetCode = (EToClientMsg)pPacket.ReadSByte();

			// Msg_Err_PvpRankChange is treated as a signal to refresh the arena panel's rank. Any
			// other code is shown as a message.
			if (nRankRetCode == EToClientMsg.Msg_Err_PvpRankChange)
			{
				if(null != IcCommonUIManager.Instance.ArenaPanelManage)
				{
					IcCommonUIManager.Instance.ArenaPanelManage.UpdatePvpRankByAwardUI();
				}
			}
			else
			{
				Language.ShowToClientMsg(nRankRetCode);
			}
			break;
		case (int)Command.EEV_CHECK_PVP_INFO:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
			EToClientMsg nTypeLookvalue = (EToClientMsg)pPacket.ReadSByte();

			if (nTypeLookvalue == EToClientMsg.eToClientMsg_OK)
			{
				if (null != IcCommonUIManager.Instance.ArenaPanelManage)
				{
					IcCommonUIManager.Instance.ArenaPanelManage.ReadLookPlayerInfo(pPacket);
				}
			}
			else
			{
				Language.ShowToClientMsg(nTypeLookvalue);
			}
			break;

		case (int)Command.EEV_PLUNDER_LIST:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoUpdate);
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if (ret == EToClientMsg.eToClientMsg_OK)
				{
					CGameWorld.GetArenaDataManage().ReadPlunderList(pPacket);
				}
				else
				{
					Language.ShowToClientMsg(ret);
				}
			}
			break;
		case (int)Command.EEV_PLUNDER_INFO:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoFight);
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if (ret == EToClientMsg.eToClientMsg_OK)
				{
					CGameWorld.GetArenaDataManage().ReadPlunderPlayerInfo(pPacket);
				}
				else
				{
					Language.ShowToClientMsg(ret);
				}
			}
			break;
		case (int)Command.EEV_EXCHANGE_MENU_A:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
			int nExchangeResultA = pPacket.ReadSByte();
			// Only the three listed results give feedback. EXCHANGE_OK also sets
			// m_bInvitedByPromotion, and any other result just closes the wait.
			if (nExchangeResultA == (int)EExchangeResult.EXCHANGE_OK)
			{
				IcMessageQueue.PushMessage(Language.Get ("EXCHANGE_MSG_1"));			// 兑换成功,等待领取
				CGameWorld.MainRole().m_bInvitedByPromotion = true;
				if (IcCommonUIManager.Instance.SystemConfigUIManage != null)
				{
					IcCommonUIManager.Instance.SystemConfigUIManage.UpdatePromotion();
				}
			}
			else if (nExchangeResultA == (int)EExchangeResult.EXCHANGE_WRONG)
			{
				IcMessageQueue.PushMessage(Language.Get("TextTuiguangError"));			
			}
			else if (nExchangeResultA == (int)EExchangeResult.My_Invitation_Code_HAVE_BEEN_BINDING)
			{
				IcMessageQueue.PushMessage(Language.Get("TextHasBinded"));		
			}
			break;
		case (int)Command.EEV_EXCHANGE_AWARD_B:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
			CGameWorld.GetPromotionManage().GetCanTakeAwardB(pPacket);
			break;
		case (int)Command.EEV_EXCHANGE_MENU_B:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
			int nExchangeResultB = pPacket.ReadSByte();
			IcMessageQueue.PushMessage("wrong");			// 编号错误,兑换失败
			break;
		case (int)Command.EEV_EXCHANGE_AWARD_A:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
			int nExchangeResultA1 = pPacket.ReadSByte();
			IcMessageQueue.PushMessage("wrong");			// 编号错误,兑换失败
			break;
		case -74:
			// Both codes go to RaadPkInfo with 6 and the code itself as arguments.
			CGameWorld.GetPkDataManage().RaadPkInfo(pPacket, 6, -74);
			break;
		case -73:
			CGameWorld.GetPkDataManage().RaadPkInfo(pPacket, 6, -73);
			break;
		default:
			break;
		}
		return true;
	}
	
	public static bool net_r2c_info(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null) return false;
		
		int cmd = (int)pPacket.ReadSByte();
		switch (cmd)
		{
		case (int)Command.EI_DPSRANK_LIST:
			// Boss DPS rank lists go to the rank UI when it is present. Otherwise the payload
			// stays unread.
			IcBossDpsRankUI bossRankUi = IcCommonUIManager.Instance.BossDpsRankUIManage;
			if (bossRankUi != null)
			{
				bossRankUi.ReadRankInfo(pPacket);
			}
			break;
		case (int)Command.EI_DPSRANK_SELF:
			IcBossDpsRankUI bossMyRankUi = IcCommonUIManager.Instance.BossDpsRankUIManage;
			if (bossMyRankUi != null)
			{
				bossMyRankUi.ReadMyDps(pPacket);
			}
			break;
		case (int)Command.EI_BOSS_KILLED:
			{
				int wBossDataId = pPacket.ReadShort();
				CBaseMap pCurrentMap = CGameWorld.GetSceneManager().GetCurrentMap();
                // A boss kill is reported only when the current map is a world boss map whose id
                // equals the short read from the packet. The collection data is read only in that
                // case.
                if (pCurrentMap != null && pCurrentMap.IsWorldBossMap() && pCurrentMap.m_iId == wBossDataId)
				{
					CGameWorld.GetItemCollection().ReadData(pPacket);
					IcMessageQueue.PushMessage(Language.Get("TextKillBoss"));
				}
			}
			break;
		default:
			IcLog.LogError(string.Format("unhandled r2c_info command = {0}", cmd));
			break;
		}
		return true;
	}
	
	public static bool net_r2c_runscript(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		CGameWorld.GetGameHandler().ClientRunScript(pPacket);
		
		return true;
	}

	/// <summary>
	/// Handles guild replies from the login-side server. Result conventions differ by code: create
	/// and announcement treat 0 as failure, and several cases compare an id with the main role's
	/// data id to decide whether the event concerns this player.
	/// </summary>
	public static bool net_l2c_guild_command(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		int cmd = pPacket.ReadSByte();
		switch (cmd)
		{
		case (int)Command.EG_C_CREATE:
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			// A result of 0 means the name is taken. Any other value creates the guild locally
			// from GuildCreateInfo held in UI data.
			int retValue = pPacket.ReadSByte();
			if (retValue == 0)
			{//创建公会失败，重名，请更换名称
				IcMessageQueue.PushMessage(Language.Get("GuildNameHasExist"));
			}
			else
			{
				//成功后关闭界面
				stGuildCreateInfo createInfo = CGameWorld.GetUIDataManager().GuildCreateInfo;
				CGameWorld.GetGuildDataManage().CreateGuild(createInfo.strName, createInfo.strXuanYan, createInfo.iQiZhi);
			}
			break;
		}
		case (int)Command.EG_C_POST_TOO_LOW:
			IcMessageQueue.PushMessage(Language.Get("TextPositionLow"));
			break;

		case (int)Command.EG_C_INVITE_USER:
		{	//公会邀请会长返回信息
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			IcCommonUIManager.Instance.DeleteWindow("guildpanel");
			IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
		}
			break;
		case (int)Command.EG_C_ALLOW_JOIN:
			//弃用
			break;
		case (int)Command.EG_C_REQUEST_LIST:
			CGameWorld.GetGuildDataManage().ReadAllGuildList(pPacket);
			break;
		case (int)Command.EG_C_MY_GUILD:
			CGameWorld.GetGuildDataManage().ReadMyGuild(pPacket);
			break;
		case (int)Command.EG_C_NEW_REQUEST:
			CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = true;
			break;
		case (int)Command.EG_C_REQUEST_USER_LIST:
			CGameWorld.GetGuildDataManage().ReadRequistList(pPacket);
			break;
		case (int)Command.EG_C_NOT_ALLOW_JOIN://不允许加入
			{
				int nOkPlayer = pPacket.ReadInt();
				IcMessageQueue.PushMessage(Language.Get("TextRefuseSombody"));
				if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
				{
					IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(nOkPlayer);
				}
				
			}
			break;
		case (int)Command.EG_C_ALLOW_JOIN_RETURN:
			{	//主动加入公会成功
				int nOkPlayer = pPacket.ReadInt();
				IcMessageQueue.PushMessage(Language.Get("TextJoinSucess"));
				if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
				{
					IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(nOkPlayer);
				}
			}
			break;
		case (int)Command.EG_C_ALLOW_JOIN_ME:
		{	//主动加入公会成功
			string strGuildName = pPacket.ReadString();
			int iPlayerId = pPacket.ReadInt();
			string name = pPacket.ReadString();
			// The message and window switch happen only when the joined player is the main role.
			// The guild panel is replaced by the my-guild panel only if it is open.
			if (iPlayerId == CGameWorld.MainRole().m_iDataId)
			{	//主动加入公会成功
				IcMessageQueue.PushMessage(string.Format(Language.Get("TextJoinGuildSucess"), strGuildName));
				//如果打开公会界面，刷新界面
				if (IcCommonUIManager.Instance.GetGuildPanel() != null)
				{
					IcCommonUIManager.Instance.GetGuildPanel().Close();
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
					IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
				}
			}
			break;
		}
		case (int)Command.EG_C_VIROL:
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			// The message shows the time remaining until retTime, measured against the stored
			// server time; for example, a difference of 90 passes 90 to GetChineseTime.
			int time = CGameWorld.GetApp().serverTime;
			int retTime = pPacket.ReadInt();
			IcMessageQueue.PushMessage(string.Format(Language.Get("TextAfterMinute"), CUtil.GetChineseTime(retTime - time)));
		}
			break;
		case (int)Command.EG_C_JOINED:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
            IcMessageQueue.PushMessage(Language.Get("TextHasGuild"));
			break;
		case (int)Command.EG_C_ALREADYIN:
			IcMessageQueue.PushMessage(Language.Get("GuildHasBeGuildMember"));
			break;
		case (int)Command.EG_C_GET_USERS_LIST:
			CGameWorld.GetGuildDataManage().ReadAllGuildMemberList(pPacket);
			break;
		case (int)Command.EG_C_GET_SKILL_LIST:
		{
			int nTotalNum = pPacket.ReadInt();
		}
			break;
		case 30:
		{
			int nJuanXianType = pPacket.ReadSByte();
			int nJuanXianValue = pPacket.ReadInt();
			int nJuanXianExtra = pPacket.ReadShort();
			if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
			{
				IcCommonUIManager.Instance.MyGuildPanelManage.UpdateJuanXianInfo(nJuanXianType, nJuanXianValue);
			}
		}
			break;
		case (int)Command.EG_C_SETANNOUNCEMENT:
		{
			int reType = pPacket.ReadSByte();
			if (reType == 0)
			{
				IcMessageQueue.PushMessage(Language.Get("GuildChangeXuanyanFailt"));
			}
			else
			{
				if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
				{
					IcCommonUIManager.Instance.MyGuildPanelManage.UpdateXuanYan();
				}
			}
		}
			break;
		case (int)Command.EG_C_RCANNOUNCEMENT:
		{	// 获得公告
			int dataId = pPacket.ReadInt();
			string huiZhangGongGaoStr = pPacket.ReadString();
			if (dataId == CGameWorld.MainRole().m_iDataId)
			{
				if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
				{
					IcCommonUIManager.Instance.MyGuildPanelManage.UpdateGongGaoInfo();
				}
			}
			CGameWorld.GetGuildDataManage().LookMyGuild();
			break;
		}
		case (int)Command.EG_C_RC_LOG:
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
            // Each log entry is an int timestamp followed by a string resolved through
            // Language.GetServerMsg. Entries are joined with newlines, with none after the last,
            // so three entries give a, newline, b, newline, c.
            int nowPage = pPacket.ReadSByte();
            int num = pPacket.ReadSByte(); // number of logs on this page
			StringBuilder sb = new StringBuilder();
            for (int i = 0; i < num; i++)
            {
                int timestamp = pPacket.ReadInt();
                string content = pPacket.ReadString();
                content = Language.GetServerMsg(content);
				if (i != num - 1)
				{
					sb.AppendFormat("{0}\n", content);
				}
				else
				{
					sb.Append(content);
				}
            }

			if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
			{
				IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRiZhiInfo(sb.ToString());
			}
		}
			break;
		case (int)Command.EG_C_AUTHORITYDENY:
		{						//会员被开除通知
			int nUserDataid = pPacket.ReadInt();
			IcPlayer pMain = CGameWorld.MainRole();
			// If the removed member is the main role, all its guild fields are reset and the
			// my-guild window is removed if it exists.
			if (nUserDataid == pMain.m_iDataId)
			{
				pMain.m_iGuildId = 0;
				pMain.m_iGuildZhiWei = 0;
				pMain.guildName = string.Empty;
                pMain.m_iGuildQiZhi = 0;
				if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
				{
					IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
				}
			}
		}
			break;
		case (int)Command.EG_C_KICKED:
		{	//被踢出公会
			int nUserDataid = pPacket.ReadInt();
			string name = pPacket.ReadString();
			// The message and window removal apply only to the main role, but the member list
			// refreshes for any kicked member.
			if (CGameWorld.MainRole().m_iDataId == nUserDataid)
			{
				IcMessageQueue.PushMessage(Language.Get("GuildBeShotOffGuild"));
				if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
				{
					IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
				}
			}
			if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
			{
				IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
			}
		}
			break;
		case (int)Command.EG_C_FULLMEMBERSLOT:
			IcMessageQueue.PushMessage(Language.Get("TextPlaceFull"));
			break;
		case (int)Command.EG_C_POSITIONCHANGED:
		{	//公会玩家职位变更，需要刷新操作列表
			int nUserDataid = pPacket.ReadInt();
			int nPosition = pPacket.ReadSByte();
			if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
			{
				IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
			}
		}
			break;
		case (int)Command.EG_C_GET_MECENARY_LIST:
			CGameWorld.GetGuildDataManage().ReadAllMecenary(pPacket);
			break;
		case (int)Command.EG_ADD_MECENARY_SUCCESS:
			break;
		case (int)Command.EG_C_ADD_MECENARY:
			CGameWorld.GetGuildDataManage().ReadAddMecenary(pPacket);
			break;
		case (int)Command.EG_C_GET_MECENARY:
			CGameWorld.GetGuildDataManage().ReadGetMecenary(pPacket);
			break;
		case 45:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				Language.ShowToClientMsg(ret);
			}
			break;
		case (int)Command.EG_C_FIHGTS_MECENARY:
			CGameWorld.GetGuildDataManage().ReadMecenaryFightInfo(pPacket);
			break;
		case (int)Command.EG_C_ARENAPOINTS://请求联盟战 排行
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			CGameWorld.GetGuildDataManage().ReadLuanZhanPaiHang(pPacket);
		}
		break;
		case 49:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			CGameWorld.GetGuildDataManage().ReadGuildLuanZhanTarInfo(pPacket);
			break;
		case 55:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			CGameWorld.GetGuildDataManage().ReadGuildFightInfo(pPacket);
			break;
		case (int)Command.EG_C_POINTS_INFO:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
			break;
		case 52:
		case 93:
			break;
		case (int)Command.eOutOfTuanTi://超出数量
			IcMessageQueue.PushMessage(Language.Get("GuildMemberHasFull"));
			break;
		case 47:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
				// A type of 1 stores the contribution count and opens the single settlement
				// window. Any other type opens the resurrection panel.
				int nTypeSOver = pPacket.ReadSByte();
				int nGongNumOver = pPacket.ReadSByte();
				if (nTypeSOver == 1)
				{
					CGameWorld.GetUIDataManager().LuanZhangGongXianNum = nGongNumOver;
					IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
					IcCommonUIManager.Instance.ShowWindow("singlesettlePanel", EWindowOpenType.EWT_None, false);
				}
				else
				{	//防守失败
					IcCommonUIManager.Instance.ShowResurrePanel();
				}
			}
			break;
		case 91:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				Language.ShowToClientMsg(ret);
			}
			break;
		case 92:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
				EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
				if (ret != EToClientMsg.eToClientMsg_OK)
				{
					Language.ShowToClientMsg(ret);
				}
			}
			break;
		case 90:	//占领成功
		{
                int guildId = pPacket.ReadInt();
                int serverId = pPacket.ReadShort();
		}
			break;
		case (int)Command.EG_S_BEOUT:	//-玩家的联盟战被攻下
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
				IcMessageQueue.PushMessage(Language.Get("TextYoureInviteOff"));
			}
			break;
		case 113:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			break;

		case (int)Command.eGuildRunScript:
		{
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			// Starts from stGuildYaoQingData.Default and fills four fields in packet order before
			// storing the whole struct in UI data.
			stGuildYaoQingData data = stGuildYaoQingData.Default;
			data.iGuildId = pPacket.ReadInt();
			data.strGuildName = pPacket.ReadString();
			data.iHuiZhangId = pPacket.ReadInt();
			data.strHuiZhangName = pPacket.ReadString();
			CGameWorld.GetUIDataManager().GuildYaoQingData = data;
			break;
		}
		case (int)Command.eGuildRun:
		{	//同意加入军团通知
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			int iGuildId = pPacket.ReadInt();
			string strHuiZhang = pPacket.ReadString();
            CGameWorld.MainRole().m_iGuildId = iGuildId;
			IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingAllowText"), strHuiZhang));
			break;	//被动一方收到主动一方信息
		}
		case (int)Command.eGuildRunReject:
		{	//拒绝加入军团通知
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			string strHuiZhang = pPacket.ReadString();	//同意人的名字
			IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingRefuseText"), strHuiZhang));
		}
			break;
		case (int)Command.eGuildRunLimit:
		{
			//未满足等级
			IcMessageQueue.PushMessage(Language.Get("GuildYaoQingLvlNotEnough"));
		}
			break;
		default:
			IcLog.LogError(string.Format("unhandled l2c_guild_command command = {0}", cmd));
			break;
		}
		
		return true;
	}
	
	public static bool net_r2c_guild_command(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		int cmd = pPacket.ReadSByte();
		switch (cmd)
		{
		case (int)Command.EG_C_RCHUIZHANG:
		{	//公会会长设置成功
			int nUserDataId = pPacket.ReadInt();
			// The guild fields are read only when the id matches the main role. The name and QiZhi
			// follow only when the new ZhiWei is positive.
			if (nUserDataId == CGameWorld.MainRole().m_iDataId)
			{	//设置公会会长成功
				CGameWorld.MainRole().m_iGuildId = pPacket.ReadInt();
				CGameWorld.MainRole().m_iGuildZhiWei = pPacket.ReadSByte();
				if (CGameWorld.MainRole().m_iGuildZhiWei > 0)
				{
					CGameWorld.MainRole().guildName = pPacket.ReadString();
					CGameWorld.MainRole().m_iGuildQiZhi = pPacket.ReadSByte();
				}
					if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
					{
						IcCommonUIManager.Instance.MyGuildPanelManage.SetInfo();
					}
			}
		}
			break;
		case (int)Command.eUPDATEGONGXIAN:
		{	//捐献返回操作
			int num = pPacket.ReadInt();
			// -2 is the only value that produces a message.
			if (num == -2)
			{
				IcMessageQueue.PushMessage(Language.Get("TextDonateFull"));
			}
		}
			break;
		case 45:
		case 46:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
				EToClientMsg nMecenaryRetCode = (EToClientMsg)pPacket.ReadSByte();
				Language.ShowToClientMsg(nMecenaryRetCode);
			}
			break;
		case (int)Command.eRC_GuildDayGift:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
			// An OK result confirms the action with a message. Any other result is shown as a
			// client message, after the guild wait has closed.
			EToClientMsg nRetCode = (EToClientMsg)pPacket.ReadSByte();
			if (nRetCode == EToClientMsg.eToClientMsg_OK)
			{
				IcMessageQueue.PushMessage(Language.Get("TextMobaiSucess"));
			}
			else
			{
				Language.ShowToClientMsg(nRetCode);	
			}
			
		  break;
		case (int)Command.leGetTribute:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
			int numGift = pPacket.ReadInt();
			IcMessageQueue.PushMessage(string.Format (Language.Get ("TextGetMobaiGold"), numGift));
			if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
			{
				IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
			}
			break;
		default:
			IcLog.LogError(string.Format("unhandled r2c_guild_command command = {0}", cmd));
			break;
		}
		
		return true;
	}

	public static bool net_l2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		
		int cmd = pPacket.ReadSByte();
		switch (cmd)
		{
		case (int)Command.eGuildCityInfo://获取新阳城信息返回
			CGameWorld.GetGuildDataManage().ReadXinYangCityInfo(pPacket);
			break;
		case (int)Command.eGuildCityXuanZhanInfo://获得新阳城宣战信息返回
			CGameWorld.GetGuildDataManage().ReadXinYangCityXuanZhanInfo(pPacket);
			break;
		case (int)Command.eGuildCitySupportSuccess://支援战斗
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
				int nGuildId = pPacket.ReadSByte();
				int nType = pPacket.ReadSByte();
				// Type 0 ends support with a message and clears the UI callbacks. Any other type
				// loads support data for the guild id byte.
				if (nType == 0)
				{
					IcMessageQueue.PushMessage(Language.Get("GuildDuoChengSupportDone"));
					CGameWorld.GetUIDataManager().ClearCallBack();
				}
				else
				{
					CGameWorld.GetGuildDataManage().ReadXinYangCitySupport(nGuildId);
				}
			}
			break;
		case (int)Command.eGuildCityTeam:
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
			CGameWorld.GetGuildDataManage().ReadXinYangCityMember(pPacket);
			break;
		case 110:
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
				// The payload depends on the main role's guild ZhiWei. A value of 3 reads a role
				// id and a type, and any other value reads a guild id and a leader name, which is
				// stored for the invite UI.
				if (CGameWorld.MainRole().m_iGuildZhiWei == 3)
				{
					int nInviteRoleId = pPacket.ReadInt();
					int nInviteType = pPacket.ReadSByte();
				}
				else
				{
					int nInviteGuildId = pPacket.ReadInt();
					string strHuiZhangName = pPacket.ReadString();
					CGameWorld.GetUIDataManager().InviteHuiZhangName = strHuiZhangName;
				}
			}
			break;
		case (int)Command.EG_C_DUOCHENG_MEMBER://请求出征队员
			{
				CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
				// As above, the layout depends on ZhiWei. Type 1 either flags the member list for
				// refresh or opens the guild panel on the DuoCheng target, and any other type
				// shows a refusal message.
				if (CGameWorld.MainRole().m_iGuildZhiWei == 3)
				{	//会长：被邀请玩家反馈的状态
					int nRoleId = pPacket.ReadInt();
					string strRoleName = pPacket.ReadString();
					sbyte nType = pPacket.ReadSByte();
					if (nType == 1)
					{
						CGameWorld.GetUIDataManager().IsRefreshDuoChengMember = true;
					}
					else
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("TextSomoneRefuse"), strRoleName));
					}
				}
				else
				{	//非会长：派兵信息的状态
					int nGuildNum = pPacket.ReadInt();
					int nType = pPacket.ReadSByte();
					if (nType == 1)
					{
						IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
						IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
						IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_DuoCheng;
					}
					else
					{
						IcMessageQueue.PushMessage(string.Format(Language.Get("TextYouRefuse")));
					}
				}
			}
			break;
		case (int)Command.eIvSG_S_TAKE_AWAY:	//被占领
			{
				int numGuildid = pPacket.ReadInt();
				string name = pPacket.ReadString();
				IcMessageQueue.PushMessage(string.Format(Language.Get("TextCityHasIntrude"), name));
			}
			break;
		case (int)Command.EG_C_GET_GUILD_ID:
			{
				int nTargetPlayerId = pPacket.ReadInt();
				int nTargetGuildId = pPacket.ReadInt();
				string guildName = pPacket.ReadString();

				// The player id and the guild id arrive separately. The guild name is used both as
				// the stored guild name and in the crystal-prefixed display name.
				IcRole pRole = CGameWorld.GetRoleManager().GetRole(nTargetPlayerId);
				if (pRole != null)
				{
                    pRole.guildName = guildName;
                    pRole.m_iGuildId = nTargetGuildId;
                    pRole.SetName(string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), guildName));
					pRole.UpdateTitle();
				}
				IcMessageQueue.PushMessage(string.Format(Language.Get("TextCrystalHasRobe"), guildName));
			}
			break;
		default:
			IcLog.LogError(string.Format("unhandled l2c_guild_command command = {0}", cmd));
			break;
		}
		
		return true;
	}

	public static bool net_r2c_challenge(short cmdID, CG_CmdPacket pPacket)
	{
		if (pPacket == null)
			return false;
		return CGameWorld.GetChallengeManage().ReadCmd(pPacket);
	}

    public static bool net_r2c_libao(short cmdID, CG_CmdPacket pPacket) 
    {
        if (pPacket == null)
            return false;

        // The seven-day activity wait closes before the sub-command is read, so every reply clears
        // it, including unknown codes.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeQiRiActivity);

        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case (int)Command_R2C_Libao.ReceGiftCmd: 
            {
                EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
                if (ret != EToClientMsg.eToClientMsg_OK)
                {
                    Language.ShowToClientMsg(ret);
                }
                else
	            {
                    sbyte status = pPacket.ReadSByte();
                    IcQiRiActivityPanel panel = IcCommonUIManager.Instance.QiRiActivityManage;
                    if (null != panel)
                    {
                        panel.UpdateLiBaoUI(status);
                    }
                    break;
                }
            }
	        break;
            case (int)Command_R2C_Libao.ReceActiveCmd:
            {
                EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
                if (ret != EToClientMsg.eToClientMsg_OK)
                {
                    Language.ShowToClientMsg(ret);
                }
                else
                {
                    IcQiRiActivityPanel panel = IcCommonUIManager.Instance.QiRiActivityManage;
                    if (null != panel)
                    {
                        panel.UpdateHuoYue();
                    }
                    break;
                }
            }
            break;
		case (int)Command_R2C_Libao.ReceLoginGiftCmd:
		case (int)Command_R2C_Libao.ReceQianDaoCmd:
		{
			EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
			if (ret != EToClientMsg.eToClientMsg_OK)
			{
				Language.ShowToClientMsg(ret);
			}
			else
			{
				sbyte index = pPacket.ReadSByte();
				IcQiRiActivityPanel panel = IcCommonUIManager.Instance.QiRiActivityManage;
				if (null != panel)
				{
					// The login gift and sign-in codes share their parsing. The boolean tells the
					// panel whether the reply is a sign-in.
					panel.UpdateQianDao(cmd == (int)Command_R2C_Libao.ReceQianDaoCmd, index);
				}
				break;
			}
		}
			break;
		case (int)Command_R2C_Libao.ReceConBuyCmd:
		{
			EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
			if (ret != EToClientMsg.eToClientMsg_OK)
			{
				Language.ShowToClientMsg(ret);
			}
			else
			{
				sbyte index = pPacket.ReadSByte();
				IcOpActivityManager panel = IcCommonUIManager.Instance.OpActivityManage;
				if (null != panel)
				{
					// Unlike the cases above, a successful consecutive-purchase reply goes to the
					// operations panel with the index byte.
					panel.UpdateConBuy(index);
				}
			}
			break;
		}

		default:
		{
			IcLog.LogError(string.Format("unhandled net_r2c_libao command = {0}", cmd));
			break;
		}
        }
        return true;
    }

    public static bool net_r2c_do_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null)
            return false;

        int cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // Only collection exchange is handled. On OK, a non-zero item id is looked up in the
            // backpack and, if found, shown as a single award with its negated item id before the
            // collection list refreshes.
            case (int)Command_R2C_ITEM.COLLECTION_EXCHANGE:
            {
                EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
                if (ret != EToClientMsg.eToClientMsg_OK)
                {
                    Language.ShowToClientMsg(ret);
                }
                else
                {
                    int itemId = pPacket.ReadInt();
                    if (itemId != 0)
                    {
                        CIsObject pObj = CGameWorld.MainRole().GetBackPack().QueryItemId(itemId);
                        if (null != pObj)
                        {
                            CIsItem item = pObj.m_pItem;
                            if (item != null)
                            {
                                IcGetSingerAward award = IcGetSingerAward.CreateInstance();
                                if(award != null)
                                {
                                    award.SetAward(0, -item.m_iItemID, 1);
                                    award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                                }
                            }

                            if (null != IcCommonUIManager.Instance.OpActivityManage)
                            {
                                IcCommonUIManager.Instance.OpActivityManage.ShowCollExchangeItems();
                            }
                        }
                    }
                    break;
                }
            }
                break;
            default:
            {
                IcLog.LogError(string.Format("unhandled net_r2c_do_item command = {0}", cmd));
            }
                break;
        }
        return true;
    }
}
