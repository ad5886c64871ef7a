// Stand-in for the WeChat share plug-in's scene object (the code only looks it up; no call reaches it).
using UnityEngine;

public partial class WeChatPluginScript : MonoBehaviour
{
}
