// Stands in for HOTween 1's SequenceParms (written from how src/ calls it): loops and callbacks of a Sequence.
namespace Holoville.HOTween
{
	public class SequenceParms : ABSTweenComponentParms<SequenceParms>
	{
	}
}
