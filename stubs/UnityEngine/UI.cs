// Stand-in for Unity's UnityEngine.UI namespace (the uGUI assembly): src/ only imports it, so
// its base class of UI visuals is declared and nothing more.
namespace UnityEngine.UI
{
	public abstract class Graphic : Behaviour { }
}
