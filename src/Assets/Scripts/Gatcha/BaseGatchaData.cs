/*
 * Describes a purchasable gatcha box: buy token, box type, optional skin variation,
 * personalization flag and price. Copy returns a new instance holding the same property values, so
 * reassigning a property on the copy leaves the original unchanged.
 */
using BoardKings.Economy;
using BoardKings.Player;
using MideRel.Logs;

namespace BoardKings.Gatcha
{
	public class BaseGatchaData
	{
		public string		BuyToken
		{
			get;
			set;
		}

		public GatchaBoxType	BoxType
        {
            get;
            set;
        }

		public int?			SkinVariation
        {
            get;
            set;
        }

        public bool         IsPersonalized
        {
            get;
            set;
        }
		
		public BKResource	Price
		{
			get;
			set;
		}

		public BaseGatchaData Copy()
		{
			BaseGatchaData		copy;

			copy = new BaseGatchaData();
			
			copy.BoxType = BoxType;
            copy.SkinVariation = SkinVariation;
            copy.IsPersonalized = IsPersonalized;
			copy.Price = Price;
			copy.BuyToken = BuyToken;

            return copy;
		}
	}
}
