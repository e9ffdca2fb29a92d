/*
 * Declares one parameterless operation, SampleModel, for position controls.
 */
namespace CALRIRIX.Positions
{
	public interface IPositionControl
	{
		void SampleModel();
	}
}
