// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: a behaviour the game disables to block UI input
// (the host does not press buttons while the active EventSystem is disabled).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
	}
}
