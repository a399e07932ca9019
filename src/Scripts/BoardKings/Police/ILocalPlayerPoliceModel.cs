/*
 * Police count that can be set or incremented, plus a settable refresh offer price.
 */
namespace BoardKings.Police
{
	public interface ILocalPlayerPoliceModel
	{
		int PoliceCount { get; }

		int PoliceRefreshOfferPrice { get; set; }

		void SetPoliceCount( int policeCount );

		void IncrementPoliceCount();
	}
}
