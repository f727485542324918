// The game's callback types: what a popup, the ad SDK, Game Center and the GUI movers call back.
namespace MyDelegateType
{
	public delegate void PopPanelCall ( int index );
	public delegate void BalanceCall ( int amount );
	public delegate void ConsumeCall ();
	public delegate void OfferWallCall ();
	public delegate void AdClickCall ();
	public delegate void LoggedCall ( bool bLog );
	public delegate void MoveEndCall ();
}

namespace CompilerGenerated
{
	// The callable type of a GUIMoveLine end call, as UnityScript generates it for (pos, key).
	public delegate void __GUIMoveLine_EndCall ( UnityEngine.Vector2 pos ,  int key );
}
