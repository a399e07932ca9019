/*
 * The base news entry. It records who acted, a tick timestamp and an archived flag, and it turns
 * the elapsed time into a short "time ago" label. Its info text and analytics hook are defaults
 * that subclasses override.
 */
using BoardKings.News;
using BoardKings.Player;
using BoardKings.Timing;

namespace DataObjects.Player.Data.News
{
    public class BaseNewsItem
    {
        private readonly string DEFAULT_NEWS_INFO_TEXT = "Couldn't understand the news";

        public BaseNewsItem(BasePlayer byWhom)
        {
            ByWhom = byWhom;
        }

        public BasePlayer ByWhom { get; set; }

        public long When { get; set; }

        public bool IsArchived { get; set; }

        public int SecondsAgo {
            get
            {
                long currentTimestamp = TimestampUtil.GetCurrentTimestampInTicks();
                // When must be in the same tick units as TimestampUtil. The elapsed seconds are
                // truncated toward zero by the int cast.
                double elapsedSeconds = TimestampUtil.GetSecondsFromTicks(currentTimestamp - When);
                int seconds = (int) elapsedSeconds;
                return seconds;
            }
        }

        public string GetTimeAgoText()
        {
            int time = SecondsAgo;

            // The thresholds select the unit, and integer division truncates. For example, 7300
            // seconds gives "2 hrs" and 90000 gives "1 day". A When in the future gives a negative
            // value and reads "just now".
            if (time < 1)
            {
                return "just now";
            }
            else if (time < 60)
            {
                return time.ToString("0") + " sec";
            }
            else if (time < 3600)
            {
                return (time / 60).ToString("0") + " min";
            }
            else if (time < 86400)
            {
                return (time / 3600).ToString("0") + " hrs";
            }
            else
            {
                int days = time / 86400;
                return days.ToString("0") + (days == 1 ? " day" : " days");
            }
        }

        public virtual string GetInfoText()
        {
            return DEFAULT_NEWS_INFO_TEXT;
        }
        
        /// <summary>
        /// Adds nothing by default, so types that don't override this are not counted.
        /// </summary>
        public virtual void UpdateNewsAnalyticParam(NewsAnalyticParams newsAnalyticParam)
        {
        }
    }
}
