// Stand-in for two outside packages that src/ names only in using lines: Unity's in-app purchasing
// (UnityEngine.Purchasing) and a scroll-snap UI package (DanielLochner.Assets.SimpleScrollSnap).
// Nothing of theirs is called, so each is an empty namespace. An empty namespace does not reach
// another assembly, so src/Assembly-CSharp.csproj compiles this file itself.
namespace UnityEngine.Purchasing { }
namespace DanielLochner.Assets.SimpleScrollSnap { }
