// Stand-in for the Facebook SDK for Unity's callback types (namespace Facebook), as
// FacebookManager and FacebookAPI hand their methods to FB.

namespace Facebook {
/// <summary>FB.Init has completed.</summary>
public delegate void InitDelegate();
/// <summary>The game's view is hidden (false) or shown again (true).</summary>
public delegate void HideUnityDelegate( bool iIsShown );
/// <summary>A call's answer.</summary>
public delegate void FacebookDelegate( FBResult iResult );
}
