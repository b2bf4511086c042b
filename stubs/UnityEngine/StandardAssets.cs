// Stand-in for Unity's Standard Assets: two scripts import this namespace and use nothing from it.
namespace UnityStandardAssets.Characters.ThirdPerson
{
	public class ThirdPersonCharacter : UnityEngine.MonoBehaviour { }
}
