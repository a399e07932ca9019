namespace BoardKings.Police
{
	public interface ILocalPlayerPoliceModel
	{
		int PoliceCount { get; }

		void SetPoliceCount( int policeCount );

		void IncrementPoliceCount();
	}
}
