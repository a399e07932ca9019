/*
 * Records which landmark goes on which building index, with its next collection time and interval.
 */
namespace BoardKings.Landmarks.Data
{
    public class PlaceLandmark
    {
        public PlaceLandmark()
        {

        }

        public int LandmarkId { get; set; }
        public byte BuildingIndex { get; set; }
        public long? NextCollectionUnixTimestamp { get; set; }
        public int CollectionIntervalInSeconds { get; set; }
    }
}
