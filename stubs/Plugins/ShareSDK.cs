// Stand-in for the ShareSDK plug-in: the game only adds the component; it signs in and shares nothing.
using UnityEngine;

namespace cn.sharesdk.unity3d
{
	public class ShareSDK : MonoBehaviour
	{
	}
}
