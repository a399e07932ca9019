namespace BoardKings.Police
{
    public class LocalPlayerPoliceModel : ILocalPlayerPoliceModel
    {
        private int _policeCount;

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
