// Stand-in for DOTween (DG.Tweening): the game only writes `using DG.Tweening;`, so the namespace
// holds one empty class, which makes it exist.
namespace DG.Tweening
{
	internal static class DOTween
	{
	}
}
