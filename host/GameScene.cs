// The start: what Unity and the game's scene would do. It builds the scene's root objects with the components
// CGameWorld and the UI manager look up, sets their inspector fields, and leaves the frame loop to the caller.
using System.Reflection;
using UnityEngine;

public static class GameScene
{
	public const int UILayer = 5;

	/// <summary>Builds the scene and wakes it, as loading the scene does; CGameWorld.Start runs on the first frame.</summary>
	public static CGameWorld Build()
	{
		Camera mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		mainCamera.orthographic = false;
		mainCamera.transform.position = new Vector3(0f, 12f, -10f);

		GameObject sceneRoot = new GameObject("SceneRoot");
		IcSceneManager sceneManager = sceneRoot.AddComponent<IcSceneManager>();

		// The UI root: its camera, the anchors windows hang on, the message box and queue, the joystick.
		GameObject uiRoot = new GameObject("UIRoot") { layer = UILayer };
		uiRoot.AddComponent<UIRoot>();
		Camera uiCamera = Child(uiRoot, "Camera").AddComponent<Camera>();
		uiCamera.orthographic = true;
		GameObject anchor = Child(uiCamera.gameObject, "anchor_center");
		Child(uiCamera.gameObject, "anchor_screenOrigin");
		GameObject background = Child(anchor, "background");
		background.SetActive(false);
		UISprite backgroundSprite = background.AddComponent<UISprite>();
		backgroundSprite.spriteName = "black";

		IcMessageQueue messageQueue = Child(anchor, "messageQueue").AddComponent<IcMessageQueue>();
		messageQueue.nodeTemplate = (GameObject)Resources.Load("prefab/messagequeuenode");

		IcMessageBox messageBox = Child(anchor, "messageBox").AddComponent<IcMessageBox>();
		messageBox.atlas = Art<UIAtlas>("atlas/common");
		messageBox.buttonAtlas = messageBox.atlas;
		messageBox.buttonSprite = "button_ok";
		messageBox.buttonCancelSprite = "button_cancel";
		messageBox.font = Art<UIFont>("font/common");
		messageBox.background = Child(messageBox.gameObject, "background").AddComponent<UISprite>();

		Child(anchor, "joystick").AddComponent<IcJoystick>();
		// The register log: the scene's own log panel with its fold, hide-UI and log switches.
		NGUITools.AddChild(anchor, (GameObject)Resources.Load("prefab/registerlog"));

		IcCommonUIManager common = uiRoot.AddComponent<IcCommonUIManager>();
		// The notices over the screens (rising texts, the bag-full box, the box to buy stamina), on the UI root.
		NGUITools.AddChild(uiRoot, (GameObject)Resources.Load("prefab/texteffect"));
		common.m_gameBackground = backgroundSprite;
		IcNewGuideManagerUI guide = uiRoot.AddComponent<IcNewGuideManagerUI>();
		// The guide's skip button, shown while the guide runs.
		Set(guide, "m_skipButton", NGUITools.AddChild(anchor, (GameObject)Resources.Load("prefab/newguide")).transform.Find("skip").gameObject);
		IcDebugGizmos gizmos = uiRoot.AddComponent<IcDebugGizmos>();
		LorviVanManager uiManager = uiRoot.AddComponent<LorviVanManager>();
		uiManager.m_anchorCenter = anchor.transform;
		Set(uiManager, "m_messageQueue", messageQueue);

		// The game world wakes last, with its components in place, as Awake looks them up.
		GameObject worldObject = new GameObject("GameWorld");
		worldObject.SetActive(false);
		worldObject.AddComponent<IcCoroutineManager>();
		worldObject.AddComponent<IcResources>();
		IcCameraManager cameras = worldObject.AddComponent<IcCameraManager>();
		cameras.mainCamera = mainCamera;
		cameras.uiCamera = uiCamera;
		worldObject.AddComponent<IcGestureHandler>();
		worldObject.AddComponent<IcGameHandler>();
		CGameWorld world = worldObject.AddComponent<CGameWorld>();
		world.m_uiManager = uiManager;
		world.m_sceneManager = sceneManager;
		world.m_debugGizmos = gizmos;
		world.m_gameEditor = false;
		worldObject.SetActive(true);
		return world;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name) { layer = parent.layer };
		go.transform.parent = parent.transform;
		return go;
	}

	// Art is a blank placeholder known by name.
	static T Art<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// An inspector field that the script keeps private ([SerializeField]).
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
