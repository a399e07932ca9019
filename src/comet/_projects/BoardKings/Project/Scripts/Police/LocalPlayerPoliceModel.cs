namespace BoardKings.Police
{
    public class LocalPlayerPoliceModel : ILocalPlayerPoliceModel
    {
        private int _policeCount;

        // the gems the police chief's refresh offer costs; below 0 while there is no offer
        public int PoliceRefreshOfferPrice { get; set; } = -1;

        public int PoliceCount
        {
            get
            {
                return _policeCount;
            }
        }

        public void SetPoliceCount(int policeCount)
        {
            _policeCount = policeCount;
        }

        public void IncrementPoliceCount()
        {
            _policeCount++;
        }
    }
}
